#!/usr/bin/env python3
"""Stand-in for SQL Server: listens on 127.0.0.1, speaks just enough of the TDS
protocol for Mono's System.Data.SqlClient, and hands every SQL batch to sqlite3
(one database per server process), so results are computed for real. Every
result column goes back as NVARCHAR text.

Usage: python3 stubs/sqlserver/tds_server.py [port (1433; 0 picks a free one)] [database (:memory:)]"""
import socketserver, sqlite3, struct, sys, threading

PACKET = 4096
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])


def ucs(text):
    return text.encode("utf-16-le")


def b_varchar(text):
    return bytes([len(text)]) + ucs(text)


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(status=0, count=0):
    return b"\xfd" + struct.pack("<HHQ", status, 0, count)


# VERSION 15.0.2000 and ENCRYPTION 0x02 (not supported), so the client never starts TLS.
PRELOGIN = bytes([0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02])
LOGIN = (token(0xE3, bytes([7, 5]) + COLLATION + bytes([0]))
         + token(0xAD, bytes([1, 0x74, 0, 0, 4]) + b_varchar("sqlite") + bytes([15, 0, 0x07, 0xD0]))
         + done())


def execute(db, sql):
    try:
        cursor = db.execute(sql)
        rows = cursor.fetchall()
    except Exception as err:
        message = str(err)
        error = (struct.pack("<IBB", 50000, 1, 16) + struct.pack("<H", len(message)) + ucs(message)
                 + b_varchar("sqlite") + b_varchar("") + struct.pack("<I", 1))
        return token(0xAA, error) + done(0x02)
    if cursor.description is None:
        return done(0x10, cursor.rowcount) if cursor.rowcount >= 0 else done()
    reply = b"\x81" + struct.pack("<H", len(cursor.description)) + b"".join(
        struct.pack("<IHBH", 0, 1, 0xE7, 8000) + COLLATION + b_varchar(column[0]) for column in cursor.description)
    for row in rows:
        values = [None if value is None else ucs(str(value)) for value in row]
        reply += b"\xd1" + b"".join(b"\xff\xff" if value is None else struct.pack("<H", len(value)) + value
                                    for value in values)
    return reply + done(0x10, len(rows))


class Handler(socketserver.BaseRequestHandler):
    def receive(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def request_message(self):
        payload = b""
        while True:
            kind, status, length = struct.unpack(">BBH4x", self.receive(8))
            payload += self.receive(length - 8)
            if status & 0x01:
                return kind, payload

    def reply(self, data):
        size = PACKET - 8
        chunks = [data[i:i + size] for i in range(0, len(data), size)]
        for number, chunk in enumerate(chunks, 1):
            status = 0x01 if number == len(chunks) else 0x00
            self.request.sendall(struct.pack(">BBHHBB", 0x04, status, len(chunk) + 8, 0, number % 256, 0) + chunk)

    def handle(self):
        try:
            while True:
                kind, payload = self.request_message()
                if kind == 0x12:
                    self.reply(PRELOGIN)
                elif kind == 0x10:
                    self.reply(LOGIN)
                elif kind == 0x01:
                    sql = payload[struct.unpack("<I", payload[:4])[0]:].decode("utf-16-le")
                    with self.server.lock:
                        self.reply(execute(self.server.db, sql))
                elif kind == 0x06:
                    self.reply(done(0x20))
        except (EOFError, ConnectionError):
            pass


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 1433
    server = Server(("127.0.0.1", port), Handler)
    server.db = sqlite3.connect(sys.argv[2] if len(sys.argv) > 2 else ":memory:",
                                check_same_thread=False, isolation_level=None)
    server.lock = threading.Lock()
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()
