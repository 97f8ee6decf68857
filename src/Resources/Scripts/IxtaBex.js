// Functions the server code calls by name (message-box callbacks, masks before long events,
// client-side form checks). Every page includes this file after its ResourceManager.

// OK on a save-success box: close the window that shows this page; its list reloads.
function closeWindow() {
    var w = Ext.net.hostWindow();
    if (w) { w.hide(); } else { window.location.href = window.location.href.split('#')[0]; }
}

// OK on a warning box: focus the control whose server ID is given.
function focusControl(buttonId, text, opt, controlId) {
    var c = Ext.getCmp(controlId);
    if (c && c.focus) { c.focus(); }
}

function focusOnComplete(buttonId, text, opt, controlId) {
    focusControl(buttonId, text, opt, controlId);
}

// Masks shown while a long request runs (sign-in, sign-out, backup, refresh).
function showMask() { Ext.Msg.wait('कृपया प्रतिक्षा गर्नुहोस्...', 'पाठशाला'); return true; }
function showMaskEN() { Ext.Msg.wait('Please wait...', 'पाठशाला'); return true; }
function backupMask() { Ext.Msg.wait('डाटावेस ब्याकअप हुँदैछ, कृपया प्रतिक्षा गर्नुहोस्...', 'पाठशाला'); return true; }
function backupMaskEN() { Ext.Msg.wait('Backing up the database, please wait...', 'पाठशाला'); return true; }
function showMask2() { Ext.Msg.wait('कृपया प्रतिक्षा गर्नुहोस्...', 'पाठशाला'); return true; }
function showMask2EN() { Ext.Msg.wait('Please wait...', 'पाठशाला'); return true; }

// Before a Save: false (and a warning) while a required field of the form is empty.
function addRecord(form) {
    if (form.isValid()) { return true; }
    Ext.Msg.show({ title: 'पाठशाला', msg: 'कृपया आवश्यक विवरणहरु भर्नुहोस् ।', buttons: Ext.Msg.OK, icon: Ext.Msg.WARNING });
    return false;
}

function addRecordEN(form) {
    if (form.isValid()) { return true; }
    Ext.Msg.show({ title: 'पाठशाला', msg: 'Please fill in the required fields.', buttons: Ext.Msg.OK, icon: Ext.Msg.WARNING });
    return false;
}
