#!/usr/bin/env python3
"""Stand-in for a SQL Server (not the real server): speaks just enough TDS 7.4 for SqlClient and
runs every statement on one SQLite database.

    python3 stubs/sqlserver.py PORT [DATEI.db]      (without a file: in memory)

Listens on 127.0.0.1:PORT and takes any login. It answers PRELOGIN (no encryption), LOGIN7, SQL
batches, RPC requests (sp_executesql and calls of stored procedures by name) and attention.
Parameters are bound by name; only the SQL Server syntax that the project's own statements use is
translated (IDENTITY(1,1), NVARCHAR(MAX)). A batch "CREATE PROCEDURE name AS body" stores the body;
a call of that name runs it and hands back each output parameter from the same-named column of the
body's last result row. A SQLite error comes back as an ERROR token.
"""
import datetime
import re
import socketserver
import sqlite3
import struct
import sys
import threading

NULL8 = 0xFFFFFFFFFFFFFFFF
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General, case-insensitive
EPOCH = datetime.datetime(1900, 1, 1)
INTN, BITN, FLTN, DATETIMN, NVARCHAR = 0x26, 0x68, 0x6D, 0x6F, 0xE7


class I32(int):
    """A value of a column declared INT: sent as int, not bigint."""


def ucs2(text):
    return text.encode("utf-16-le")


def b_varchar(text):
    return bytes([len(text)]) + ucs2(text)


def us_varchar(text):
    return struct.pack("<H", len(text)) + ucs2(text)


# --- types: TYPE_INFO and values ----------------------------------------------------------------

def typ_von(wert):
    if isinstance(wert, bool):
        return (BITN, 1)
    if isinstance(wert, I32):
        return (INTN, 4)
    if isinstance(wert, int):
        return (INTN, 8)
    if isinstance(wert, float):
        return (FLTN, 8)
    if isinstance(wert, datetime.datetime):
        return (DATETIMN, 8)
    return (NVARCHAR, 0xFFFF)


def typinfo(typ):
    code, laenge = typ
    if code == NVARCHAR:
        return bytes([code]) + struct.pack("<H", laenge) + COLLATION
    return bytes([code, laenge])


def wert_bytes(typ, wert):
    code, laenge = typ
    if code == NVARCHAR:
        if laenge != 0xFFFF:
            return b"\xff\xff" if wert is None else struct.pack("<H", len(ucs2(str(wert)))) + ucs2(str(wert))
        if wert is None:
            return struct.pack("<Q", NULL8)
        daten = ucs2(str(wert))
        return struct.pack("<QI", len(daten), len(daten)) + daten + b"\0\0\0\0" if daten else struct.pack("<QI", 0, 0)
    if wert is None:
        return b"\0"
    if code == INTN:
        return bytes([laenge]) + int(wert).to_bytes(laenge, "little", signed=True)
    if code == BITN:
        return b"\x01" + bytes([1 if wert else 0])
    if code == FLTN:
        return b"\x08" + struct.pack("<d", float(wert))
    if isinstance(wert, str):
        wert = datetime.datetime.fromisoformat(wert)
    tage = (wert - EPOCH).days
    mitternacht = wert.replace(hour=0, minute=0, second=0, microsecond=0)
    ticks = round((wert - mitternacht).total_seconds() * 300)
    return b"\x08" + struct.pack("<iI", tage, ticks)


class Leser:
    def __init__(self, daten):
        self.daten, self.pos = daten, 0

    def nimm(self, n):
        teil = self.daten[self.pos:self.pos + n]
        self.pos += n
        return teil

    def zahl(self, fmt):
        return struct.unpack("<" + fmt, self.nimm(struct.calcsize("<" + fmt)))[0]

    def b_varchar(self):
        return self.nimm(self.zahl("B") * 2).decode("utf-16-le")

    def typinfo(self):
        code = self.zahl("B")
        if code == NVARCHAR:
            laenge = self.zahl("H")
            self.nimm(5)
            return (code, laenge)
        if code in (INTN, BITN, FLTN, DATETIMN):
            return (code, self.zahl("B"))
        raise ValueError("Parametertyp 0x%02X wird nicht unterstützt" % code)

    def wert(self, typ):
        code, laenge = typ
        if code == NVARCHAR:
            if laenge != 0xFFFF:
                n = self.zahl("H")
                return None if n == 0xFFFF else self.nimm(n).decode("utf-16-le")
            if self.zahl("Q") == NULL8:
                return None
            daten = b""
            while True:
                n = self.zahl("I")
                if n == 0:
                    return daten.decode("utf-16-le")
                daten += self.nimm(n)
        n = self.zahl("B")
        if n == 0:
            return None
        roh = self.nimm(n)
        if code == INTN:
            return int.from_bytes(roh, "little", signed=True)
        if code == BITN:
            return roh[0] != 0
        if code == FLTN:
            return struct.unpack("<d" if n == 8 else "<f", roh)[0]
        tage, ticks = struct.unpack("<iI", roh)
        return EPOCH + datetime.timedelta(days=tage, seconds=ticks / 300)


# --- tokens ---------------------------------------------------------------------------------------

def done(token, status, anzahl=0):
    return struct.pack("<BHHQ", token, status, 0, anzahl)


def fehler(text):
    rumpf = struct.pack("<iBB", 50000, 1, 16) + us_varchar(text) + b_varchar("sqlserver.py") + b_varchar("") + struct.pack("<i", 1)
    return struct.pack("<BH", 0xAA, len(rumpf)) + rumpf


def envchange(art, neu, alt=b""):
    breite = 1 if art == 7 else 2  # the collation is B_VARBYTE, the others B_VARCHAR
    rumpf = bytes([art, len(neu) // breite]) + neu + bytes([len(alt) // breite]) + alt
    return struct.pack("<BH", 0xE3, len(rumpf)) + rumpf


def ergebnismenge(spalten, zeilen):
    typen = []
    for i in range(len(spalten)):
        werte = [z[i] for z in zeilen if z[i] is not None]
        typen.append(typ_von(werte[0]) if werte else (NVARCHAR, 0xFFFF))
    meta = struct.pack("<BH", 0x81, len(spalten))
    for name, typ in zip(spalten, typen):
        meta += struct.pack("<IH", 0, 0x0001) + typinfo(typ) + b_varchar(name)
    return meta + b"".join(b"\xd1" + b"".join(wert_bytes(t, w) for t, w in zip(typen, z)) for z in zeilen)


# --- the database ---------------------------------------------------------------------------------

sqlite3.register_converter("INT", lambda b: I32(int(b)))
sqlite3.register_converter("INTEGER", lambda b: I32(int(b)))
sqlite3.register_converter("BIT", lambda b: bool(int(b)))
sqlite3.register_converter("DATETIME", lambda b: datetime.datetime.fromisoformat(b.decode()))
sqlite3.register_adapter(datetime.datetime, lambda d: d.isoformat(" "))


class Datenbank:
    def __init__(self, pfad):
        self.db = sqlite3.connect(pfad, isolation_level=None, check_same_thread=False,
                                  detect_types=sqlite3.PARSE_DECLTYPES)
        self.sperre = threading.Lock()
        self.prozeduren = {}

    @staticmethod
    def uebersetze(sql):
        sql = re.sub(r"\bINT\s+PRIMARY\s+KEY\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER PRIMARY KEY AUTOINCREMENT", sql, flags=re.I)
        return re.sub(r"\(\s*MAX\s*\)", "", sql, flags=re.I)

    @staticmethod
    def anweisungen(sql):
        teil = ""
        for stueck in sql.split(";"):
            teil += stueck + ";"
            if sqlite3.complete_statement(teil):
                if teil.strip(" \t\r\n;"):
                    yield teil
                teil = ""
        if teil.strip(" \t\r\n;"):
            yield teil

    def fuehre_aus(self, sql, parameter, done_token):
        """Runs a batch; returns the tokens and the last result row (as a dict)."""
        antwort, letzte = b"", {}
        with self.sperre:
            treffer = re.match(r"\s*CREATE\s+PROC(?:EDURE)?\s+\[?([\w.]+)\]?\s+AS\s+(.*)$", sql, re.I | re.S)
            if treffer:
                self.prozeduren[treffer.group(1).lower()] = treffer.group(2)
                return done(done_token, 0), letzte
            try:
                liste = list(self.anweisungen(self.uebersetze(sql)))
                for nr, anweisung in enumerate(liste):
                    mehr = 0x0001 if nr < len(liste) - 1 else 0
                    cur = self.db.execute(anweisung, parameter)
                    if cur.description:
                        spalten = [d[0] for d in cur.description]
                        zeilen = cur.fetchall()
                        antwort += ergebnismenge(spalten, zeilen) + done(done_token, 0x0010 | mehr, len(zeilen))
                        if zeilen:
                            letzte = dict(zip(spalten, zeilen[-1]))
                    elif cur.rowcount >= 0:
                        antwort += done(done_token, 0x0010 | mehr, cur.rowcount)
                    else:
                        antwort += done(done_token, mehr)
            except (sqlite3.Error, ValueError) as e:
                antwort += fehler(str(e)) + done(done_token, 0x0002)
        return antwort, letzte


# --- requests -------------------------------------------------------------------------------------

def ohne_header(daten):
    return daten[struct.unpack_from("<I", daten)[0]:]


def rpc(db, daten):
    r = Leser(ohne_header(daten))
    laenge = r.zahl("H")
    name = "sp_executesql" if laenge == 0xFFFF and r.zahl("H") == 10 else r.nimm(laenge * 2).decode("utf-16-le")
    r.zahl("H")
    parameter = []
    while r.pos < len(r.daten):
        pname, status = r.b_varchar(), r.zahl("B")
        typ = r.typinfo()
        parameter.append((pname, status, typ, r.wert(typ)))

    if name.lower() == "sp_executesql":
        sql = parameter[0][3]
        binden = {p[0].lstrip("@"): p[3] for p in parameter[2:]}
    else:
        sql = db.prozeduren.get(name.lower().split(".")[-1].strip("[]"))
        if sql is None:
            return fehler("Prozedur %s nicht gefunden" % name) + done(0xFE, 0x0002)
        binden = {p[0].lstrip("@"): p[3] for p in parameter}
    antwort, letzte = db.fuehre_aus(sql, binden, 0xFF)
    antwort += struct.pack("<Bi", 0x79, 0)
    for nr, (pname, status, typ, wert) in enumerate(parameter):
        if status & 0x01 and name.lower() != "sp_executesql":
            wert = letzte.get(pname.lstrip("@"), wert)
            antwort += struct.pack("<BH", 0xAC, nr) + b_varchar(pname) + b"\x01" + struct.pack("<IH", 0, 0x0001) + typinfo(typ) + wert_bytes(typ, wert)
    return antwort + done(0xFE, 0)


def prelogin():
    optionen = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
    kopf_laenge = 5 * len(optionen) + 1
    kopf, daten = b"", b""
    for token, wert in optionen:
        kopf += struct.pack(">BHH", token, kopf_laenge + len(daten), len(wert))
        daten += wert
    return kopf + b"\xff" + daten


def login(daten):
    paketgroesse = struct.unpack_from("<I", daten, 8)[0]
    db_offset, db_laenge = struct.unpack_from("<HH", daten, 68)
    datenbank = daten[db_offset:db_offset + db_laenge * 2].decode("utf-16-le") or "master"
    ack_rumpf = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("sqlserver.py") + bytes([15, 0, 0x07, 0xD0])
    antwort = (envchange(1, ucs2(datenbank)) + envchange(7, COLLATION) + envchange(2, ucs2("us_english"))
               + envchange(4, ucs2(str(paketgroesse)), ucs2("4096"))
               + struct.pack("<BH", 0xAD, len(ack_rumpf)) + ack_rumpf + done(0xFD, 0))
    return antwort, paketgroesse


class Verbindung(socketserver.BaseRequestHandler):
    def lies(self, n):
        daten = b""
        while len(daten) < n:
            teil = self.request.recv(n - len(daten))
            if not teil:
                raise EOFError
            daten += teil
        return daten

    def nachricht(self):
        daten = b""
        while True:
            typ, status, laenge = struct.unpack(">BBH", self.lies(4))
            self.lies(4)
            daten += self.lies(laenge - 8)
            if status & 0x01:
                return typ, daten

    def sende(self, daten):
        nutz = self.paketgroesse - 8
        teile = [daten[i:i + nutz] for i in range(0, len(daten), nutz)] or [b""]
        for nr, teil in enumerate(teile):
            status = 0x01 if nr == len(teile) - 1 else 0x00
            self.request.sendall(struct.pack(">BBHHBB", 0x04, status, len(teil) + 8, 0, (nr + 1) % 256, 0) + teil)

    def handle(self):
        self.paketgroesse = 4096
        db = self.server.datenbank
        try:
            while True:
                typ, daten = self.nachricht()
                if typ == 0x12:
                    self.sende(prelogin())
                elif typ == 0x10:
                    antwort, self.paketgroesse = login(daten)
                    self.sende(antwort)
                elif typ == 0x01:
                    self.sende(db.fuehre_aus(ohne_header(daten).decode("utf-16-le"), {}, 0xFD)[0])
                elif typ == 0x03:
                    try:
                        self.sende(rpc(db, daten))
                    except ValueError as e:
                        self.sende(fehler(str(e)) + done(0xFE, 0x0002))
                elif typ == 0x06:
                    self.sende(done(0xFD, 0x0020))
        except (EOFError, ConnectionError):
            pass


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


if __name__ == "__main__":
    server = Server(("127.0.0.1", int(sys.argv[1])), Verbindung)
    server.datenbank = Datenbank(sys.argv[2] if len(sys.argv) > 2 else ":memory:")
    server.serve_forever()
