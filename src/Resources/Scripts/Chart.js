// Draws a chart page's series as SVG lines or bars. The page method getChartData answers
// [labels, values, ...] as JS-array literals; `series` names the indexes of the value arrays to draw
// (the labels are the first array) and `names` their legend texts. Query string: CT line|bar, RT the
// report type, USID the user, RN the title. The page has #ChartTitle, #Legend, svg#Chart and #Status.
function drawChart(method, series, names) {
    var q = new URLSearchParams(location.search), type = q.get('CT') || 'line', colors = ['#1f77b4', '#ff7f0e'];
    document.getElementById('ChartTitle').textContent = q.get('RN') || '';
    function list(s) {
        s = (s || '').trim().replace(/^\[/, '').replace(/\]$/, '');
        return s === '' ? [] : s.split(',').map(function (x) { return x.trim().replace(/^'|'$/g, ''); });
    }
    function el(name, attrs, text) {
        var e = document.createElementNS('http://www.w3.org/2000/svg', name);
        for (var k in attrs) e.setAttribute(k, attrs[k]);
        if (text !== undefined) e.textContent = text;
        return document.getElementById('Chart').appendChild(e);
    }
    function draw(labels, values) {
        var W = 900, H = 420, L = 70, B = 40, T = 10, R = 10, n = labels.length;
        var max = Math.max.apply(null, [1].concat.apply([1], values));
        var x = function (i) { return L + (W - L - R) * (i + 0.5) / n; };
        var y = function (v) { return H - B - (H - B - T) * v / max; };
        el('line', { x1: L, y1: H - B, x2: W - R, y2: H - B, stroke: '#333' });
        el('line', { x1: L, y1: T, x2: L, y2: H - B, stroke: '#333' });
        for (var t = 0; t <= 4; t++) {
            var v = max * t / 4;
            el('text', { x: L - 6, y: y(v) + 4, 'text-anchor': 'end' }, Math.round(v));
            el('line', { x1: L, y1: y(v), x2: W - R, y2: y(v), stroke: '#eee' });
        }
        labels.forEach(function (l, i) { el('text', { x: x(i), y: H - B + 16, 'text-anchor': 'middle' }, l); });
        var bw = (W - L - R) / n / (values.length + 1);
        values.forEach(function (s, k) {
            if (type === 'bar') {
                s.forEach(function (v, i) {
                    el('rect', { x: x(i) - bw * values.length / 2 + k * bw, y: y(v), width: bw, height: H - B - y(v), fill: colors[k], 'class': 'bar' });
                });
            } else {
                el('polyline', { fill: 'none', stroke: colors[k], 'stroke-width': 2, 'class': 'line',
                    points: s.map(function (v, i) { return x(i) + ',' + y(v); }).join(' ') });
            }
        });
        document.getElementById('Legend').innerHTML = names.map(function (nm, k) {
            return '<span style="background:' + colors[k] + '"></span>' + (nm || '').replace(/</g, '&lt;');
        }).join('');
    }
    fetch(method, {
        method: 'POST', credentials: 'same-origin',
        headers: { 'Content-Type': 'application/json; charset=utf-8' },
        body: JSON.stringify({ reportType: q.get('RT') || '', userSessionId: q.get('USID') || '' })
    }).then(function (r) { return r.json(); }).then(function (r) {
        var d = r.d || [], labels = list(d[0]);
        if (!labels.length) { document.getElementById('Status').textContent = 'चार्टको लागि विवरण भेटिएन ।'; return; }
        draw(labels, series.map(function (i) { return list(d[i]).map(Number); }));
    }).catch(function (e) { document.getElementById('Status').textContent = e.message; });
}
