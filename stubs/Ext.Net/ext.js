// Stand-in for the Ext.NET 1.x client library: a client object per control, postbacks, message boxes, windows, tabs.
(function () {
    'use strict';
    var Ext = window.Ext = {}, reg = {}, all = [], ready = [], state = {}, fns = {}, posting = false, isInit = false;
    var VARS = ['item', 'el', 'e', 'record', 'index', 'rowIndex', 'checked', 'value', 'grid', 'sm', 'command', 'field'];
    var CSS = '.x-viewport{position:fixed;top:0;left:0;right:0;bottom:0;display:flex;flex-direction:column;overflow:auto}' +
        '.x-viewport>*{flex:1 1 auto}.x-border{display:grid!important;grid-template-rows:auto minmax(0,1fr) auto;grid-template-columns:auto minmax(0,1fr) auto;grid-template-areas:"n n n" "w c e" "s s s"}' +
        '.x-border>*{grid-area:c;min-height:0;min-width:0}.x-r-north{grid-area:n!important}.x-r-south{grid-area:s!important}.x-r-west{grid-area:w!important}.x-r-east{grid-area:e!important}' +
        '.x-panel{display:flex;flex-direction:column;border:1px solid #99bbe8;background:#fff;box-sizing:border-box;min-height:0;font:13px sans-serif}' +
        '.x-hd{background:#dfe8f6;padding:4px 6px;font-weight:bold;display:flex;justify-content:space-between;cursor:default}' +
        '.x-body{flex:1 1 auto;overflow:auto;padding:4px;min-height:0}.x-l-hbox>.x-body,.x-l-column>.x-body{display:flex;gap:6px}' +
        '.x-frame{width:100%;height:100%;min-height:200px;border:0;display:block}.x-close{cursor:pointer;padding:0 4px}' +
        '.x-footer{padding:4px;text-align:right}.x-toolbar{display:flex;align-items:center;gap:4px;padding:3px;background:#eef3fa;flex-wrap:wrap}' +
        '.x-fill{flex:1}.x-tsep{border-left:1px solid #99bbe8;height:16px}.x-tspace{width:8px}.x-disabled{opacity:.5}' +
        '.x-field{display:flex;align-items:center;gap:6px;margin:3px 0}.x-label{min-width:130px}.x-req:after{content:" *";color:#c00}' +
        '.x-note{color:#666;font-size:11px}.x-items{display:flex;gap:4px;align-items:center;flex-wrap:wrap}.x-items .x-field{margin:0}' +
        '.x-toolbar .x-field{margin:0}.x-fieldset{border:1px solid #99bbe8;margin:4px 0}.x-fieldset legend{font-weight:bold}' +
        '.x-grid-t{border-collapse:collapse;width:100%}.x-grid-t th{background:#eef3fa;text-align:left;position:sticky;top:0}' +
        '.x-grid-t th,.x-grid-t td{border:1px solid #dde;padding:2px 4px}.x-grid-t tr.x-sel td{background:#dfe8f6}.x-grid-t tbody tr{cursor:default}' +
        '.x-window{position:fixed;z-index:1000;width:700px;height:450px;box-shadow:0 4px 16px rgba(0,0,0,.4)}.x-window>.x-body{padding:0}' +
        '.x-mask{position:fixed;top:0;left:0;right:0;bottom:0;background:rgba(0,0,0,.3)}' +
        '.x-tabs{display:flex;gap:2px;background:#dfe8f6;padding:2px 2px 0}.x-tab{padding:3px 8px;border:1px solid #99bbe8;border-bottom:0;cursor:pointer;background:#eef3fa}' +
        '.x-tab.x-active{background:#fff;font-weight:bold}.x-tabs+.x-tabbodies{flex:1;min-height:0}.x-tabbody{height:100%}.x-tabbody>.x-panel{height:100%;border:0}' +
        '.x-tabs .x-close{margin-left:4px}.x-tabbody>.x-panel>.x-hd{display:none}.x-menu{display:flex;flex-direction:column}.x-menuitem{padding:3px 6px;color:#000;text-decoration:none}' +
        '.x-menuitem:hover{background:#dfe8f6}.x-menusep{border-top:1px solid #ccc;margin:2px 0}.x-btnwrap{position:relative;display:inline-block}' +
        '.x-btnwrap>.x-menu{display:none;position:absolute;z-index:900;background:#fff;border:1px solid #99bbe8;min-width:160px}.x-btnwrap.x-open>.x-menu{display:flex}' +
        '.x-accordion>.x-panel>.x-hd{cursor:pointer}.x-collapsed>.x-body,.x-collapsed>.x-toolbar{display:none}' +
        '.x-msg{position:fixed;z-index:3000;background:#fff;border:1px solid #99bbe8;min-width:250px;max-width:90%;box-shadow:0 4px 16px rgba(0,0,0,.4);font:13px sans-serif}' +
        '.x-msg-body{display:flex;gap:10px;padding:10px}.x-mb-icon:before{font-size:24px}.x-mb-info:before{content:"\\2139"}.x-mb-error:before{content:"\\26D4"}' +
        '.x-mb-warning:before{content:"\\26A0"}.x-mb-question:before{content:"?"}.x-msg input{margin:0 10px;width:calc(100% - 24px)}.x-imgbtn{cursor:pointer}';

    function $(sel, root) { return (root || document).querySelector(sel); }
    function $$(sel, root) { return [].slice.call((root || document).querySelectorAll(sel)); }
    function run(src, scope, v) {
        var f = fns[src] || (fns[src] = new Function(VARS.join(','), src));
        v = v || {};
        return f.apply(scope, VARS.map(function (n) { return v[n] !== undefined ? v[n] : (n === 'item' || n === 'el') ? scope : undefined; }));
    }
    /* JSON with < and & escaped, so posted values pass ASP.NET request validation. */
    function enc(o) { return JSON.stringify(o).replace(/</g, '\\u003c').replace(/&/g, '\\u0026'); }
    function url(u) { return u && u.indexOf('~/') === 0 ? u.substring(1) : u; }
    function form() { var s = document.getElementById('__EXTSTATE'); return s ? s.form : document.forms[0]; }
    function field(f, n, v) {
        var i = f.elements[n];
        if (i && !i.tagName) i = i[0];
        if (!i) { i = document.createElement('input'); i.type = 'hidden'; i.name = n; f.appendChild(i); }
        i.value = v;
    }
    function ss(k, v) { try { if (v === undefined) { v = sessionStorage[k]; delete sessionStorage[k]; return v; } sessionStorage[k] = v; } catch (x) { } }
    function derive(C, B, proto) { C.prototype = Object.create(B.prototype); for (var k in proto) C.prototype[k] = proto[k]; return C; }
    function keyEvent(e) {
        return { browserEvent: e, ctrlKey: e.ctrlKey, shiftKey: e.shiftKey, altKey: e.altKey, ENTER: 13, TAB: 9, ESC: 27, UP: 38, DOWN: 40, LEFT: 37, RIGHT: 39,
            getKey: function () { return e.keyCode; }, getCharCode: function () { return e.keyCode; },
            preventDefault: function () { e.preventDefault(); }, stopEvent: function () { e.preventDefault(); e.stopPropagation(); } };
    }
    var KEYS = { ENTER: 13, ESC: 27, TAB: 9, SPACE: 32, DELETE: 46, INSERT: 45, BACKSPACE: 8, HOME: 36, END: 35, PAGE_UP: 33, PAGE_DOWN: 34, UP: 38, DOWN: 40, LEFT: 37, RIGHT: 39 };
    function keyCode(k) { return KEYS[k] || (/^F\d+$/.test(k) ? 111 + +k.substring(1) : /^\d+$/.test(k) && k.length > 1 ? +k : k.charCodeAt(0)); }

    Ext.getCmp = function (id) { return reg[id] || null; };
    Ext.get = function (id) { var c = reg[id]; return c ? c.el : document.getElementById(id); };
    Ext.encode = enc;
    Ext.decode = function (s) { return JSON.parse(s); };
    Ext.isEmpty = function (v) { return v === null || v === undefined || v === '' || (Array.isArray(v) && !v.length); };
    Ext.onReady = function (f) { if (isInit) f(); else ready.push(f); };
    Ext.net = { DirectMethods: {} };
    Function.prototype.createDelegate = function (scope, args, append) {
        var fn = this;
        return function () {
            var a = [].slice.call(arguments);
            if (args) {
                if (append === true) a = a.concat(args);
                else if (typeof append === 'number') a.splice.apply(a, [append, 0].concat(args));
                else a = args;
            }
            return fn.apply(scope || window, a);
        };
    };

    /* A postback: __EVENTTARGET (UniqueID or __DirectMethod), __EVENTARGUMENT (event or method), __EXTRAPARAMS (JSON). */
    Ext.net.post = function (target, arg, params) {
        if (posting) return;
        posting = true;
        /* Field values are those of the moment of the call; disable/enable/show/hide done by the rest of the calling script still count. */
        var snap = $$('input:not([type=file]),select,textarea', form()).map(function (i) {
            return [i, i.value, i.checked, i.multiple ? $$('option', i).map(function (o) { return o.selected; }) : null];
        });
        setTimeout(function () {
            var f = form(), s = document.getElementById('__EXTSTATE'), a = document.activeElement;
            snap.forEach(function (x) {
                if (x[3]) $$('option', x[0]).forEach(function (o, k) { o.selected = x[3][k]; });
                else { x[0].value = x[1]; x[0].checked = x[2]; }
            });
            field(f, '__EVENTTARGET', target);
            field(f, '__EVENTARGUMENT', arg);
            field(f, '__EXTRAPARAMS', enc(params === undefined ? {} : params));
            if (s) s.value = enc(state);
            ss('ext.post:' + location.pathname, '1');
            ss('ext.focus:' + location.pathname, a && a.id || '');
            f.submit();
            setTimeout(function () { posting = false; }, 1500);
        }, 0);
    };
    Ext.net.call = function (name, args) {
        Ext.net.post('__DirectMethod', name, [].slice.call(args || []).filter(function (a) { return a === null || (typeof a !== 'object' && typeof a !== 'function'); }));
    };
    /* The client object of the parent page's window or panel whose iframe shows this page. */
    Ext.net.hostWindow = function () { try { return parent !== window && parent.Ext && parent.Ext.net.frameOwner(window) || null; } catch (x) { return null; } };
    Ext.net.frameOwner = function (w) {
        for (var k in reg) if (reg[k].frame && reg[k].frame.contentWindow === w) return reg[k];
        var t = $$('.x-tabbody iframe').filter(function (f) { return f.contentWindow === w; })[0];
        return t ? { hide: function () { t.closest('.x-tabpanel') && Ext.getCmp(t.closest('.x-tabpanel').id).closeTab(t.closest('.x-tabbody').getAttribute('data-tab')); }, frame: t } : null;
    };

    /* ---- mask and message box ---- */
    var masks = [];
    function mask(on, z) {
        if (on) { var m = document.createElement('div'); m.className = 'x-mask'; m.style.zIndex = z - 1; document.body.appendChild(m); masks.push(m); }
        else if (masks.length) masks.pop().remove();
    }
    function center(el) {
        el.style.left = Math.max(0, (window.innerWidth - el.offsetWidth) / 2) + 'px';
        el.style.top = Math.max(0, (window.innerHeight - el.offsetHeight) / 3) + 'px';
    }
    var box = null, LABELS = { ok: 'OK', yes: 'Yes', no: 'No', cancel: 'Cancel' };
    var Msg = Ext.Msg = Ext.MessageBox = {
        OK: { ok: 1 }, OKCANCEL: { ok: 1, cancel: 1 }, YESNO: { yes: 1, no: 1 }, YESNOCANCEL: { yes: 1, no: 1, cancel: 1 }, CANCEL: { cancel: 1 },
        INFO: 'x-mb-info', ERROR: 'x-mb-error', WARNING: 'x-mb-warning', QUESTION: 'x-mb-question', NONE: '',
        show: function (o) {
            Msg.hide();
            var b = box = document.createElement('div'), btns = '';
            for (var k in (o.buttons || {})) btns += '<button type="button" data-b="' + k + '">' + (typeof o.buttons[k] === 'string' ? o.buttons[k] : LABELS[k] || k) + '</button> ';
            b.className = 'x-msg';
            if (o.width) b.style.width = o.width + 'px';
            b.innerHTML = '<div class="x-hd"><span class="x-title">' + (o.title || '&#160;') + '</span>' + (o.closable !== false && !o.wait ? '<a class="x-close">&#215;</a>' : '') +
                '</div><div class="x-msg-body"><span class="x-mb-icon ' + (o.icon || '') + '"></span><div class="x-msg-text">' + (o.msg || '') + '</div></div>' +
                (o.prompt ? '<input type="text" class="x-msg-input" />' : '') + (o.wait ? '<div class="x-footer">&#8987;</div>' : '') + '<div class="x-footer">' + btns + '</div>';
            var done = function (id) {
                var input = $('.x-msg-input', b), text = input ? input.value : '';
                Msg.hide();
                if (typeof o.fn === 'function') o.fn.call(o.scope || window, id, text, o);
            };
            b.addEventListener('click', function (e) {
                if (e.target.getAttribute('data-b')) done(e.target.getAttribute('data-b'));
                else if (e.target.classList.contains('x-close')) done('cancel');
            });
            mask(true, 3000);
            document.body.appendChild(b);
            center(b);
            var first = $('.x-msg-input', b) || $('button', b);
            if (first) first.focus();
            return Msg;
        },
        hide: function () { if (box) { box.remove(); box = null; mask(false); } return Msg; },
        isVisible: function () { return !!box; },
        alert: function (t, m, fn, scope) { return Msg.show({ title: t, msg: m, buttons: Msg.OK, fn: fn, scope: scope }); },
        confirm: function (t, m, fn, scope) { return Msg.show({ title: t, msg: m, buttons: Msg.YESNO, icon: Msg.QUESTION, fn: fn, scope: scope }); },
        prompt: function (t, m, fn, scope) { return Msg.show({ title: t, msg: m, buttons: Msg.OKCANCEL, prompt: true, fn: fn, scope: scope }); },
        wait: function (m, t) { return Msg.show({ title: t, msg: m, wait: true, closable: false }); }
    };

    /* ---- components ---- */
    function Cmp(el, c) { this.el = el; this.cfg = c; this.id = c.id; }
    Cmp.prototype = {
        /* Runs the listener, then the direct event (Before, ExtraParams, postback). */
        fire: function (ev, v) {
            var c = this.cfg, l = c.l && c.l[ev], d = c.d && c.d[ev], r, me = this;
            v = v || {};
            if (l) r = run(l, this, v);
            if (d) {
                if (d.b && run(d.b, this, v) === false) return false;
                var p = {};
                (d.p || []).forEach(function (x) { p[x[0]] = x[2] ? run('return (' + x[1] + ');', me, v) : x[1]; });
                Ext.net.post(c.u, ev, p);
            } else if (ev === 'click' && c.post) Ext.net.post(c.u, ev, {});
            return r;
        },
        keep: function (k, v) { if (this.cfg.u) (state[this.cfg.u] = state[this.cfg.u] || {})[k] = v; },
        getEl: function () { return this.el; },
        show: function () { this.setVisible(true); return this; },
        hide: function () { this.setVisible(false); return this; },
        setVisible: function (b) { this.el.style.display = b ? '' : 'none'; this.keep('h', !b); },
        isVisible: function () { return this.el.style.display !== 'none'; },
        setDisabled: function (b) {
            var el = this.el;
            el.classList.toggle('x-disabled', b);
            $$('input,select,textarea,button', el).concat(/^(INPUT|SELECT|TEXTAREA|BUTTON)$/.test(el.tagName) ? [el] : [])
                .forEach(function (i) { if (i.type !== 'hidden') i.disabled = b; });
            this.keep('d', b);
        },
        disable: function () { this.setDisabled(true); return this; },
        enable: function () { this.setDisabled(false); return this; },
        isDisabled: function () { return this.el.classList.contains('x-disabled'); },
        setTitle: function (t) { var h = $('.x-title', this.el); if (h) h.innerHTML = t; },
        focus: function () { var i = this.input || $('input:not([type=hidden]),select,textarea,button,a', this.el) || this.el; try { i.focus(); if (i.select) i.select(); } catch (x) { } },
        doLayout: function () { }
    };

    var Field = derive(function (el, c) {
        Cmp.call(this, el, c);
        var me = this, i = this.input = el.tagName === 'INPUT' ? el : $('select,textarea,input:not([type=hidden])', el) || $('input', el);
        if (!i) return;
        i.addEventListener('change', function () { me.changed(); });
        i.addEventListener('blur', function () { me.fire('blur'); });
        i.addEventListener('focus', function () { me.fire('focus'); });
        i.addEventListener('keyup', function (e) { me.fire('keyup', { e: keyEvent(e) }); });
        i.addEventListener('keydown', function (e) {
            if (e.keyCode === 13 && i.tagName !== 'TEXTAREA') e.preventDefault();
            if ([9, 13, 27, 33, 34, 35, 36, 37, 38, 39, 40].indexOf(e.keyCode) >= 0 || (e.keyCode >= 112 && e.keyCode <= 123)) me.fire('specialkey', { e: keyEvent(e) });
        });
    }, Cmp, {
        changed: function () { this.fire('change', { value: this.getValue() }); },
        getValue: function () { return this.input.value; },
        setValue: function (v) { this.input.value = v === null || v === undefined ? '' : v; return this; },
        getRawValue: function () { return this.input.value; },
        setRawValue: function (v) { this.input.value = v; },
        clear: function () { this.setValue(''); },
        reset: function () { this.clear(); },
        setReadOnly: function (b) { this.input.readOnly = b; },
        isValid: function () { return !this.cfg.req || String(this.getValue()).trim() !== ''; },
        validate: function () { return this.isValid(); },
        markInvalid: function () { this.input.style.outline = '1px solid red'; },
        clearInvalid: function () { this.input.style.outline = ''; }
    });
    var NumberF = derive(function (el, c) { Field.call(this, el, c); }, Field, {
        getValue: function () { var v = this.input.value.trim(); return v === '' || isNaN(+v) ? v : +v; }
    });
    var Display = derive(function (el, c) { Cmp.call(this, el, c); this.text = $('.x-text', el) || el; }, Field, {
        getValue: function () { return this.text.innerHTML; },
        setValue: function (v) { this.text.innerHTML = v === null || v === undefined ? '' : v; return this; },
        setText: function (t, encode) { if (encode === false) this.text.innerHTML = t; else this.text.textContent = t; },
        isValid: function () { return true; }
    });
    var Check = derive(function (el, c) { Field.call(this, el, c); }, Field, {
        changed: function () { this.fire('check', { checked: this.input.checked }); },
        getValue: function () { return this.input.checked; },
        setValue: function (v) { this.input.checked = v === true || v === 'true' || v === 1 || v === '1' || v === 'on'; return this; },
        clear: function () { this.input.checked = false; },
        isValid: function () { return true; }
    });
    var Combo = derive(function (el, c) { Field.call(this, el, c); }, Field, {
        changed: function () {
            var o = this.input.selectedOptions[0], r = o && o.getAttribute('data-r'), s = this.getStore();
            var rec = r !== null && r !== undefined && s ? s.getAt(+r) : { data: { text: o ? o.text : '', value: this.getValue() }, get: function (f) { return this.data[f]; } };
            this.fire('select', { record: rec, index: this.input.selectedIndex - 1 });
            this.fire('change', { value: this.getValue() });
        },
        getStore: function () { return this.cfg.store ? Ext.getCmp(this.cfg.store) : null; },
        setValue: function (v) {
            v = v === null || v === undefined ? '' : String(v);
            if (!$$('option', this.input).some(function (o) { return o.value === v; })) this.input.add(new Option(v, v));
            this.input.value = v;
            return this;
        },
        getText: function () { var o = this.input.selectedOptions[0]; return o && o.value !== '' ? o.text : ''; },
        getRawValue: function () { return this.getText(); },
        clearValue: function () { this.input.value = ''; },
        selectByIndex: function (i) { this.input.selectedIndex = i + 1; }
    });
    var Multi = derive(function (el, c) { Combo.call(this, el, c); }, Combo, {
        getValue: function () { return $$('option', this.input).filter(function (o) { return o.selected; }).map(function (o) { return o.value; }).join(','); },
        setValue: function (v) { var a = Array.isArray(v) ? v.map(String) : String(v || '').split(','); $$('option', this.input).forEach(function (o) { o.selected = a.indexOf(o.value) >= 0; }); return this; },
        clearValue: function () { this.setValue([]); },
        clearSelections: function () { this.setValue([]); }
    });
    var Btn = derive(function (el, c) {
        Cmp.call(this, el, c);
        var me = this;
        el.addEventListener('click', function (e) {
            e.preventDefault();
            if (me.isDisabled()) return;
            if (c.menu) { e.stopPropagation(); el.parentNode.classList.toggle('x-open'); }
            else closeMenus();
            me.fire('click', { e: e });
        });
    }, Cmp, {
        setText: function (t) { this.el.innerHTML = t; },
        setVisible: function (b) { (this.cfg.menu ? this.el.parentNode : this.el).style.display = b ? '' : 'none'; this.keep('h', !b); }
    });
    function closeMenus() { $$('.x-btnwrap.x-open').forEach(function (w) { w.classList.remove('x-open'); }); }

    var Store = derive(function (el, c) {
        Cmp.call(this, el, c);
        this.data = el.value ? JSON.parse(el.value) : { r: [], m: [] };
    }, Cmp, {
        reload: function () { Ext.net.post(this.cfg.u, 'reload', {}); },
        load: function () { this.reload(); },
        getCount: function () { return this.data.r.length; },
        getAt: function (i) {
            var s = this, d = this.data.r[i];
            if (!d) return undefined;
            return { data: d, id: i, store: s, get: function (f) { return d[f]; }, commit: function () { },
                set: function (f, v) { d[f] = v; if (s.data.m.indexOf(i) < 0) s.data.m.push(i); s.sync(); } };
        },
        getRange: function () { var s = this; return this.data.r.map(function (d, i) { return s.getAt(i); }); },
        each: function (fn, scope) { this.getRange().forEach(function (r) { fn.call(scope || r, r); }); },
        getModifiedRecords: function () { var s = this; return this.data.m.map(function (i) { return s.getAt(i); }); },
        sync: function () { this.el.value = enc(this.data); },
        /* The next postback writes the edited rows through the data source's UpdateCommand. */
        save: function () { this.data.s = 1; this.sync(); },
        commitChanges: function () { }
    });

    var Panel = derive(function (el, c) {
        Cmp.call(this, el, c);
        this.body = $(':scope>.x-body', el) || el;
        this.frame = $(':scope>iframe.x-frame', this.body);
        this.src = c.url;
        this.pending = !!(this.frame && this.frame.getAttribute('src') === 'about:blank' && c.url);
        var me = this;
        var hd = $(':scope>.x-hd', el);
        if (hd) hd.addEventListener('click', function (e) {
            if (e.target.classList.contains('x-close')) me.hide();
            else if (el.parentNode.closest('.x-accordion')) me.toggleCollapse();
        });
    }, Cmp, {
        /* load({url, params, nocache}) or load(url): shows that page in the body's iframe. */
        load: function (o) {
            if (typeof o === 'string') o = { url: o };
            var u = url(o.url), q = [];
            for (var k in (o.params || {})) q.push(encodeURIComponent(k) + '=' + encodeURIComponent(o.params[k]));
            if (o.nocache) q.push('_dc=' + Date.now());
            this.src = u + (q.length ? (u.indexOf('?') < 0 ? '?' : '&') + q.join('&') : '');
            this.pending = true;
            if (this.isVisible()) this.reload();
            return this;
        },
        reload: function () {
            if (!this.src) return;
            if (!this.frame) { this.body.innerHTML = ''; this.frame = document.createElement('iframe'); this.frame.className = 'x-frame'; this.body.appendChild(this.frame); }
            this.frame.src = this.src;
            this.pending = false;
        },
        setVisible: function (b) { Cmp.prototype.setVisible.call(this, b); if (b && this.pending) this.reload(); },
        toggleCollapse: function () { this.el.classList.toggle('x-collapsed'); },
        collapse: function () { this.el.classList.add('x-collapsed'); },
        expand: function () { this.el.classList.remove('x-collapsed'); }
    });
    var Form = derive(function (el, c) { Panel.call(this, el, c); }, Panel, {
        fields: function () { var el = this.el; return all.filter(function (c) { return c instanceof Field && c !== this && el.contains(c.el); }, this); },
        isValid: function () { return this.fields().every(function (f) { return f.isValid(); }); },
        reset: function () { this.fields().forEach(function (f) { f.reset(); }); },
        getForm: function () { var me = this; return { isValid: function () { return me.isValid(); }, reset: function () { me.reset(); } }; }
    });
    var Hidden = derive(function (el, c) { Field.call(this, el, c); }, Field, { reset: function () { this.setValue(this.cfg.original); } });
    var Win = derive(function (el, c) { Panel.call(this, el, c); this.pending = !!c.url; }, Panel, {
        setVisible: function (b) {
            if (b === this.isVisible()) { if (b && this.pending) this.reload(); return; }
            this.el.style.display = b ? '' : 'none';
            if (this.cfg.modal) mask(b, 1000);
            if (b) { center(this.el); if (this.pending) this.reload(); }
            this.fire(b ? 'show' : 'hide');
        },
        close: function () { this.hide(); }
    });
    var Tabs = derive(function (el, c) {
        Panel.call(this, el, c);
        var me = this;
        this.strip = $(':scope>.x-body>.x-tabs', el);
        this.bodies = $(':scope>.x-body>.x-tabbodies', el);
        this.strip.addEventListener('click', function (e) {
            var t = e.target.closest('.x-tab');
            if (!t) return;
            if (e.target.classList.contains('x-close')) me.closeTab(t.getAttribute('data-tab'));
            else me.setActiveTab(t.getAttribute('data-tab'));
        });
        this.key = 'ext.tabs:' + location.pathname + '#' + c.id;
        var saved = ss(this.key);
        this.dyn = [];
        if (saved && Ext.net.isPostBack) {
            saved = JSON.parse(saved);
            saved.tabs.forEach(function (t) { me.addTab(t, true); });
            if (saved.active && $('.x-tab[data-tab="' + saved.active + '"]', this.strip)) this.setActiveTab(saved.active);
        }
    }, Panel, {
        /* addTab({id, title, url, closable}): a tab showing url in an iframe (kept across postbacks of this page). */
        addTab: function (o, quiet) {
            if (!$('.x-tab[data-tab="' + o.id + '"]', this.strip)) {
                var t = document.createElement('span'), b = document.createElement('div');
                t.className = 'x-tab';
                t.setAttribute('data-tab', o.id);
                t.innerHTML = '<span>' + (o.title || '') + '</span>' + (o.closable !== false ? '<b class="x-close">&#215;</b>' : '');
                b.className = 'x-tabbody';
                b.setAttribute('data-tab', o.id);
                b.innerHTML = '<iframe class="x-frame" src="' + url(o.url) + '"></iframe>';
                this.strip.appendChild(t);
                this.bodies.appendChild(b);
                this.dyn.push({ id: o.id, title: o.title, url: o.url, closable: o.closable });
                this.save();
            }
            if (!quiet) this.setActiveTab(o.id);
        },
        setActiveTab: function (id) {
            if (typeof id === 'number') id = ($$('.x-tab', this.strip)[id] || {}).getAttribute('data-tab');
            if (id && id.id) id = id.el ? id.el.id : id.id;
            $$('.x-tab', this.strip).forEach(function (t) { t.classList.toggle('x-active', t.getAttribute('data-tab') === id); });
            $$(':scope>.x-tabbody', this.bodies).forEach(function (b) { b.style.display = b.getAttribute('data-tab') === id ? '' : 'none'; });
            this.save();
            this.fire('tabchange', { value: id });
        },
        getActiveTab: function () { var t = $('.x-tab.x-active', this.strip); return t ? Ext.getCmp(t.getAttribute('data-tab')) || { id: t.getAttribute('data-tab') } : null; },
        /* Closes tab id (the active tab when no id is given). */
        closeTab: function (id) {
            var a = $('.x-tab.x-active', this.strip);
            id = id && id.id ? id.id : id || (a && a.getAttribute('data-tab'));
            $$('[data-tab="' + id + '"]', this.el).forEach(function (n) { n.remove(); });
            this.dyn = this.dyn.filter(function (t) { return t.id !== id; });
            this.save();
            var tabs = $$('.x-tab', this.strip);
            if (!$('.x-tab.x-active', this.strip) && tabs.length) this.setActiveTab(tabs[tabs.length - 1].getAttribute('data-tab'));
        },
        remove: function (id) { this.closeTab(id); },
        save: function () { var a = $('.x-tab.x-active', this.strip); if (this.dyn) ss(this.key, JSON.stringify({ tabs: this.dyn, active: a && a.getAttribute('data-tab') })); }
    });
    var Accordion = derive(function (el, c) {
        Cmp.call(this, el, c);
        var open = false;
        $$(':scope>.x-panel', el).forEach(function (p) { if (open || p.style.display === 'none') p.classList.add('x-collapsed'); else open = true; });
    }, Cmp, {});
    var MenuItem = derive(function (el, c) {
        Cmp.call(this, el, c);
        var me = this;
        el.addEventListener('click', function (e) { e.preventDefault(); if (me.isDisabled()) return; closeMenus(); me.fire('click', { e: e }); });
    }, Cmp, { setText: function (t) { this.el.innerHTML = t; } });
    var Image = derive(function (el, c) { Cmp.call(this, el, c); }, Cmp, { setImageUrl: function (u) { this.el.src = url(u); } });
    var Tip = derive(function (el, c) { Cmp.call(this, el, c); }, Cmp, {
        init: function () { var t = Ext.get(this.cfg.target); if (t && this.cfg.text) { var d = document.createElement('div'); d.innerHTML = this.cfg.text; t.title = d.textContent; } }
    });
    var KeyMap = derive(function (el, c) {
        Cmp.call(this, el, c);
        document.addEventListener('keydown', function (e) {
            (c.b || []).forEach(function (b) {
                if (b.k.some(function (k) { return keyCode(k) === e.keyCode; }) && !!b.c === e.ctrlKey && !!b.a === e.altKey && !!b.s === e.shiftKey && !box) {
                    e.preventDefault();
                    run(b.h, window, { e: keyEvent(e) });
                }
            });
        });
    }, Cmp, {});

    /* TaskManager: every task's interval runs its Update listener and posts its Update direct event in the background (response ignored, but a redirect is followed). */
    var Tasks = derive(function (el, c) {
        Cmp.call(this, el, c);
        (c.tasks || []).forEach(function (t) {
            setInterval(function () {
                if (t.h) run(t.h, window);
                if (!t.d || posting) return;
                var d = new FormData(form());
                d.set('__EVENTTARGET', c.u);
                d.set('__EVENTARGUMENT', 'update:' + t.n);
                d.set('__EXTRAPARAMS', '{}');
                fetch(form().action, { method: 'POST', body: d, credentials: 'same-origin' })
                    .then(function (r) { if (r.redirected) location.href = r.url; }, function () { });
            }, t.ms);
        });
    }, Cmp, {});

    var Grid = derive(function (el, c) { Panel.call(this, el, c); }, Panel, {
        init: function () {
            var me = this, c = this.cfg, tb = $('tbody', this.el);
            this.selInput = $('input.x-sel', this.el);
            this.sm = new SM(this, c.sm || {});
            if (c.sm && c.sm.id) reg[c.sm.id] = this.sm;
            if (this.selInput.value !== '') this.sm.mark(+this.selInput.value);
            var row = function (e) { var tr = e.target.closest('tr[data-i]'); return tr ? +tr.getAttribute('data-i') : -1; };
            tb.addEventListener('click', function (e) {
                var i = row(e), cmd = e.target.closest('[data-cmd]');
                if (i < 0) return;
                if (cmd) { me.fire('command', { command: cmd.getAttribute('data-cmd'), record: me.rec(i), rowIndex: i, index: i }); return; }
                if (me.sm.sel !== i) me.sm.selectRow(i);
                me.fire('rowclick', { rowIndex: i, index: i, grid: me, record: me.rec(i), e: e });
            });
            tb.addEventListener('dblclick', function (e) { var i = row(e); if (i >= 0) me.fire('rowdblclick', { rowIndex: i, index: i, grid: me, record: me.rec(i), e: e }); });
            tb.addEventListener('keydown', function (e) { if (e.keyCode === 13 && e.target.classList.contains('x-ced')) e.preventDefault(); });
            tb.addEventListener('change', function (e) {
                var t = e.target;
                if (!t.classList.contains('x-ced')) return;
                var i = row(e), f = t.getAttribute('data-f'), r = me.rec(i), old = r.get(f);
                var v = t.type === 'checkbox' ? t.checked : t.getAttribute('data-n') ? (t.value.trim() === '' ? null : +t.value) : t.value;
                r.set(f, v);
                var ev = { grid: me, record: r, field: f, value: v, originalValue: old, row: i };
                me.fire('afteredit', { e: ev, record: r, rowIndex: i, field: f, value: v });
            });
        },
        getStore: function () { return Ext.getCmp(this.cfg.store); },
        rec: function (i) { return this.getStore().getAt(i); },
        getSelectionModel: function () { return this.sm; },
        getRowsValues: function () { return this.getStore().data.r.slice(); },
        reload: function () { this.getStore().reload(); },
        getView: function () { return { refresh: function () { } }; }
    });
    var SM = derive(function (grid, c) { this.grid = grid; this.cfg = c; this.id = c.id; this.sel = -1; this.el = grid.el; }, Cmp, {
        mark: function (i) {
            this.sel = i;
            $$('tbody>tr', this.grid.el).forEach(function (tr) { tr.classList.toggle('x-sel', +tr.getAttribute('data-i') === i); });
            this.grid.selInput.value = i >= 0 ? i : '';
        },
        selectRow: function (i) {
            var r = this.grid.rec(i), p = this.sel;
            if (!r) return;
            if (p >= 0 && p !== i) this.fire('rowdeselect', { sm: this, rowIndex: p, index: p, record: this.grid.rec(p) });
            this.mark(i);
            this.fire('rowselect', { sm: this, rowIndex: i, index: i, record: r });
        },
        selectFirstRow: function () { this.selectRow(0); },
        getSelected: function () { return this.sel >= 0 ? this.grid.rec(this.sel) : undefined; },
        getSelections: function () { var s = this.getSelected(); return s ? [s] : []; },
        hasSelection: function () { return this.sel >= 0; },
        getCount: function () { return this.sel >= 0 ? 1 : 0; },
        isSelected: function (i) { return this.sel === i; },
        clearSelections: function () { this.mark(-1); },
        deselectRow: function () { this.mark(-1); }
    });

    var TYPES = { field: Field, number: NumberF, hidden: Hidden, display: Display, label: Display, checkbox: Check, combo: Combo, multi: Multi,
        button: Btn, menuitem: MenuItem, store: Store, panel: Panel, form: Form, window: Win, tabpanel: Tabs, grid: Grid, accordion: Accordion,
        image: Image, tip: Tip, keymap: KeyMap, tasks: Tasks };

    function create(el) {
        var c = JSON.parse(el.getAttribute('data-ext')), o = new (TYPES[c.t] || Cmp)(el, c);
        reg[c.id] = o;
        if (el.id && el.id !== c.id) reg[el.id] = o;
        [c.id, el.id].forEach(function (id) {
            try { var cur = window[id]; if (cur === undefined || cur instanceof Element || cur instanceof HTMLCollection) window[id] = o; } catch (x) { }
        });
        all.push(o);
    }

    /* Called by the ResourceManager: direct method names and the script queued by the server for this response. */
    Ext.net.init = function (dms, fn) {
        dms.forEach(function (n) { Ext.net.DirectMethods[n] = function () { Ext.net.call(n, arguments); }; });
        var start = function () {
            var path = location.pathname, focusId = ss('ext.focus:' + path);
            Ext.net.isPostBack = ss('ext.post:' + path) === '1';
            $$('[data-ext]').forEach(create);
            all.forEach(function (o) { if (o.init) o.init(); });
            isInit = true;
            document.addEventListener('click', closeMenus);
            all.forEach(function (o) { o.fire('afterrender'); });
            ready.splice(0).forEach(function (f) { f(); });
            fn();
            var a = document.activeElement;
            if (Ext.net.isPostBack && focusId && (!a || a === document.body) && document.getElementById(focusId)) document.getElementById(focusId).focus();
        };
        if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', start); else start();
    };

    var st = document.createElement('style');
    st.textContent = CSS;
    document.head.appendChild(st);
})();
