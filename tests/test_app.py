import os, urllib.request, pexpect, pytest

S = os.path.realpath(os.path.join(os.path.dirname(__file__), '..', 'stubs'))
ENV = dict(os.environ, LD_LIBRARY_PATH='.', MONO_IOMAP='all')


def start():
    return pexpect.spawn('mono ../bin/Debug/net48/drabeTix.exe', cwd=S, env=ENV, encoding='utf-8', timeout=20)


def get(name):
    return urllib.request.urlopen('http://localhost:8080/' + name, timeout=5).read().decode()


@pytest.fixture(scope='module')
def app():
    p = start()
    p.expect('App em Execução')
    yield p
    p.close(force=True)


def test_serves_file(app):
    assert get('user32.c') == open(os.path.join(S, 'user32.c')).read()
    assert get(os.path.dirname(S) + '/README.md') == ''


def test_starts_app_in_its_folder(app):
    app.expect('elginAppWindows started in ' + S)


def test_missing_file_does_not_stop_server(app):
    get('missing.txt')
    assert 'ShowWindow' in get('user32.c')


def test_second_start_starts_app(app):
    p = start()
    p.expect('App já em execução.')
    p.expect('elginAppWindows started')
    p.expect(pexpect.EOF)


def test_key_ends_and_frees_port(app):
    app.send('x')
    app.expect(pexpect.EOF)
    with pytest.raises(OSError):
        get('user32.c')
