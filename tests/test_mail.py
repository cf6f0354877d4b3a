import os, socket, sqlite3, subprocess, time, pytest

ROWS = '''insert into sys_bzinst values('B1','JGTB_02');
insert into View_alluserorg values('u1','02'),('u2','02'),('u3','02'),('u4','03');
insert into desktop_roleuser values('u1','分局档案管理员'),('u2','分局档案管理员'),('u3','科员'),('u4','分局档案管理员');
insert into Sys_WfLog values('W1','s1','u6'),('W1','s2','u5');'''


@pytest.fixture
def db(tmp_path):
    server = subprocess.Popen(['python3', 'stubs/sqlserver.py', '14330', tmp_path / 'db'])
    while socket.socket().connect_ex(('127.0.0.1', 14330)):
        time.sleep(0.1)
    db = sqlite3.connect(tmp_path / 'db')
    db.executescript(ROWS)
    yield db
    server.kill()


# the jobs, then the inputs on which each action sends nothing
@pytest.mark.parametrize('job, param1, receivers', [('dagl', 'B1', 'u1 u2'), ('jbr', 'W1;s2', 'u5'), ('dagl', '', ''),
                                                    ('dagl', 'B9', ''), ('jbr', '', ''), ('jbr', 'W1', ''), ('jbr', 'W1;s9', '')])
def test_mail(db, job, param1, receivers):
    bin = '/bin/Debug/net10.0/'
    out = subprocess.run(['dotnet', 'stubs/Desktop' + bin + 'Desktop.dll', 'src/BOA/JGTB_MyMail' + bin + 'JGTB_MyMail.dll',
                          'MyMail.SendMail2%sAction' % job, param1, 's;c'],
                         env=dict(os.environ, BUSINESS_DB='Data Source=127.0.0.1,14330'), capture_output=True, text=True)
    assert out.stdout == '%s\n' % bool(receivers)
    assert db.execute('select * from ur_SendMail order by receiver').fetchall() == [(1, 30, r, 's', 'c') for r in receivers.split()]
