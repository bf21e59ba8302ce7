// ElreLio's page script: the lists, filters and details the pages name, and the forms that call the
// controllers' actions. Requests carry X-Requested-With (the actions answer Ajax calls with partial
// views and JSON) and, when posted, the page's anti-forgery token.
(function () {
    'use strict';

    function token() {
        var input = document.querySelector('input[name=__RequestVerificationToken]');
        return input ? input.value : '';
    }

    function send(url, body) {
        var init = { credentials: 'same-origin', headers: { 'X-Requested-With': 'XMLHttpRequest' } };
        if (body) {
            if (!body.has('__RequestVerificationToken')) body.append('__RequestVerificationToken', token());
            init.method = 'POST';
            init.body = new URLSearchParams(body);
        }
        return fetch(url, init).then(function (reply) {
            var json = (reply.headers.get('Content-Type') || '').indexOf('json') >= 0;
            return (json ? reply.json() : reply.text()).then(function (data) {
                if (!reply.ok) throw new Error(typeof data === 'string' ? (reply.statusText || data) : JSON.stringify(data));
                return data;
            });
        });
    }

    function show(target, data) {
        if (typeof data === 'string') {
            target.innerHTML = data;
            wire(target);
        } else {
            target.textContent = data && (data.message || data.msg || data.ErrorMessage || data.Error) || JSON.stringify(data);
        }
    }

    // A form with data-ajax is posted in the background; its reply is shown in the form's output
    // (or in the element data-target names). An administrator's sign-in goes on with its ticket.
    function ajaxForm(form) {
        form.addEventListener('submit', function (e) {
            e.preventDefault();
            var button = e.submitter;
            var url = button && button.hasAttribute('formaction') ? button.getAttribute('formaction') : form.action;
            var output = document.querySelector(form.getAttribute('data-target')) || form.querySelector('output');
            send(url, new FormData(form)).then(function (data) {
                if (form.hasAttribute('data-ticket-to') && data && data.quit === false) {
                    location.href = form.getAttribute('data-ticket-to') + '?ticket=' + encodeURIComponent(data.message);
                } else if (output) {
                    show(output, data);
                }
            }).catch(function (err) { if (output) output.textContent = err.message; });
        });
    }

    // A list: Fetch with the filter's values, then the rows (every field of each); a row's name opens
    // its details.
    function list(el, query) {
        var table = el.querySelector('table');
        var fetchUrl = el.getAttribute('data-fetch');
        var fetched;
        if (el.getAttribute('data-fetch-method') === 'post') {
            var filter = new FormData();
            new URLSearchParams(query).forEach(function (value, key) { filter.append(key, value); });
            fetched = send(fetchUrl, filter);
        } else {
            fetched = send(fetchUrl + (query ? '?' + query : ''));
        }
        fetched.then(function () {
            var page = new FormData();
            page.append('first', 0);
            page.append('count', 1000);
            return send(el.getAttribute('data-page'), page);
        }).then(function (rows) {
            rows = rows || [];
            var keys = rows.length ? Object.keys(rows[0]) : [];
            table.innerHTML = '';
            var head = table.createTHead().insertRow();
            keys.forEach(function (key) { head.appendChild(document.createElement('th')).textContent = key; });
            var body = table.createTBody();
            rows.forEach(function (row) {
                var tr = body.insertRow();
                keys.forEach(function (key) {
                    var cell = tr.insertCell();
                    var lower = key.toLowerCase();
                    if (lower === 'name' || (lower === 'id' && !keys.some(function (k) { return k.toLowerCase() === 'name'; }))) {
                        var a = cell.appendChild(document.createElement('a'));
                        a.href = el.getAttribute('data-details') + '/' + (row.Id !== undefined ? row.Id : row.id);
                        a.setAttribute('data-partial', '#details');
                        a.textContent = row[key] || (row.Id !== undefined ? row.Id : row.id);
                        partialLink(a);
                    } else {
                        cell.textContent = row[key] === null || row[key] === undefined ? '' : row[key];
                    }
                });
            });
        }).catch(function (err) { table.innerHTML = ''; table.insertRow().insertCell().textContent = err.message; });
    }

    // A link with data-partial loads its page's partial view into the element it names.
    function partialLink(a) {
        a.addEventListener('click', function (e) {
            e.preventDefault();
            var target = document.querySelector(a.getAttribute('data-partial'));
            send(a.href).then(function (data) { show(target, data); }, function (err) { target.textContent = err.message; });
        });
    }

    // A select with data-source is filled from a JSON list of { id, name }.
    function source(select) {
        send(select.getAttribute('data-source'), new FormData()).then(function (items) {
            (items || []).forEach(function (item) {
                select.add(new Option(item.name !== undefined ? item.name : item.Name, item.id !== undefined ? item.id : item.Id));
            });
        });
    }

    // A form with data-partial-form asks its action for a partial view (with its fields in the query)
    // and shows it in the element it names.
    function partialForm(form) {
        form.addEventListener('submit', function (e) {
            e.preventDefault();
            var target = document.querySelector(form.getAttribute('data-partial-form'));
            send(form.action + '?' + new URLSearchParams(new FormData(form)).toString())
                .then(function (data) { show(target, data); }, function (err) { target.textContent = err.message; });
        });
    }

    // The map's form: the elements of the chosen kind that have a position, as the site gives them.
    function pointsForm(form) {
        form.addEventListener('submit', function (e) {
            e.preventDefault();
            var fields = new FormData(form);
            var url = fields.get('layer');
            fields.delete('layer');
            send(url + '?' + new URLSearchParams(fields).toString()).then(function (data) {
                form.querySelector('pre').textContent = JSON.stringify(data && data.points !== undefined ? data.points : data, null, 1);
            }, function (err) { form.querySelector('pre').textContent = err.message; });
        });
    }

    // A form posted as a page carries the page's anti-forgery token too.
    function plainForm(form) {
        form.addEventListener('submit', function () {
            if (form.querySelector('input[name=__RequestVerificationToken]')) return;
            var input = form.appendChild(document.createElement('input'));
            input.type = 'hidden';
            input.name = '__RequestVerificationToken';
            input.value = token();
        });
    }

    function wire(root) {
        root.querySelectorAll('form[method=post]:not([data-ajax])').forEach(plainForm);
        root.querySelectorAll('form[data-partial-form]').forEach(partialForm);
        root.querySelectorAll('form[data-points]').forEach(pointsForm);
        root.querySelectorAll('form[data-ajax]').forEach(ajaxForm);
        root.querySelectorAll('form[data-list-filter]').forEach(function (form) {
            form.addEventListener('submit', function (e) {
                e.preventDefault();
                // The status boxes checked go to Fetch as one comma-separated status.
                var status = form.querySelector('[data-status] input[name=status]');
                if (status) {
                    status.value = Array.prototype.map.call(form.querySelectorAll('[data-status] input:checked'), function (box) { return box.value; }).join(',');
                }
                list(form.closest('[data-list]'), new URLSearchParams(new FormData(form)).toString());
            });
        });
        root.querySelectorAll('a[data-partial]').forEach(partialLink);
        root.querySelectorAll('select[data-source]').forEach(source);
        root.querySelectorAll('[data-list]').forEach(function (el) {
            var filter = el.querySelector('[data-filter]');
            if (filter) send(filter.getAttribute('data-filter')).then(function (data) { show(filter, data); }, function () { });
            list(el, '');
        });
    }

    wire(document);
})();
