# Stand-in for SQL Server: just enough TDS for System.Data.SqlClient, each statement run on SQLite.
# python3 stubs/sqlserver.py PORT DATABASE_FILE
import os, re, socket, sqlite3, struct, sys, threading

P = struct.pack
COLLATION = bytes.fromhex('0904d00034')
done = lambda rows: P('<BHHQ', 0xFD, 0x10, 0, rows)
text = lambda v: b'\xff\xff' if v is None else P('<H', len(v := str(v).encode('utf-16le'))) + v


def send(conn, data):
    for i in range(0, len(data), 4088):
        part = data[i:i + 4088]
        conn.sendall(P('>BBHI', 4, i + 4088 >= len(data), len(part) + 8, 0) + part)


def run(db, sql, params={}):
    sql = re.sub(r'(desktop\.)?dbo\.', '', sql)
    call = re.match(r'\s*(\w+)\s+(.*)', sql, re.S)
    if call and db.execute('select 1 from sqlite_master where name=?', (call[1],)).fetchone():
        sql = 'insert into %s values(%s)' % call.groups()
    cur = db.execute(sql, params)
    db.commit()
    if not cur.description:
        return done(cur.rowcount)
    rows = cur.fetchall()
    out = P('<BH', 0x81, len(cur.description))
    for col in cur.description:
        out += P('<IHBH', 0, 1, 0xE7, 8000) + COLLATION + P('B', len(col[0])) + col[0].encode('utf-16le')
    for row in rows:
        out += b'\xd1' + b''.join(map(text, row))
    return out + done(len(rows))


def serve(conn, path):
    db = sqlite3.connect(path)
    while True:
        msg, status = b'', 0
        while not status & 1:
            head = conn.recv(8, socket.MSG_WAITALL)
            if len(head) < 8:
                return conn.close()
            kind, status, size = struct.unpack('>BBH', head[:4])
            msg += conn.recv(size - 8, socket.MSG_WAITALL)
        if kind == 0x12:
            send(conn, bytes.fromhex('01000600 01ff02'))
        elif kind == 0x10:
            send(conn, bytes.fromhex('e3080007050904d0003400ad0a0001740000040000000000') + done(0))
        else:
            body = msg[struct.unpack('<I', msg[:4])[0]:]
            if kind == 1:
                send(conn, run(db, body.decode('utf-16le')))
                continue
            i, args = 6, []
            while i < len(body):
                name = body[i + 1:i + 1 + 2 * body[i]].decode('utf-16le')
                i += 2 * body[i] + 10
                size = struct.unpack('<H', body[i:i + 2])[0]
                args.append((name[1:], None if size == 0xFFFF else body[i + 2:i + 2 + size].decode('utf-16le')))
                i += 2 + size % 0xFFFF
            send(conn, run(db, args[0][1], dict(args[2:])))


db = sqlite3.connect(sys.argv[2])
db.executescript(open(os.path.join(os.path.dirname(__file__), 'schema.sql')).read())
server = socket.create_server(('127.0.0.1', int(sys.argv[1])))
while True:
    threading.Thread(target=serve, args=(server.accept()[0], sys.argv[2])).start()
