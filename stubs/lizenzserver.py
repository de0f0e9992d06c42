#!/usr/bin/env python3
"""Stand-in for the licence server that OnlineLicenseManager calls (not the real server).

It always refuses: lizenz_check answers "nicht gefunden" and every registration is refused, so it
never grants a licence. produkte_liste lists the product names given on the command line.

    python3 stubs/lizenzserver.py PORT PRODUKT [PRODUKT ...]

Listens on 127.0.0.1:PORT; point LIZENZSERVER_URL at http://127.0.0.1:PORT.
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

PRODUKTE = sys.argv[2:]


class Handler(BaseHTTPRequestHandler):
    def antworte(self, status, daten):
        body = json.dumps(daten).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if urlsplit(self.path).path.endswith("/produkte_liste.php"):
            self.antworte(200, [{"id": i + 1, "name": name} for i, name in enumerate(PRODUKTE)])
        else:
            self.antworte(404, {"status": "fehler", "grund": "unbekannte Adresse"})

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        pfad = urlsplit(self.path).path
        if pfad.endswith("/lizenz_check.php"):
            self.antworte(200, {"status": "fehler", "grund": "nicht gefunden"})
        elif pfad.endswith("/lizenz_benutzer_registrieren.php"):
            self.antworte(200, {"status": "fehler",
                                "grund": "Registrierung abgelehnt: dieser Lizenzserver vergibt keine Lizenzen."})
        else:
            self.antworte(404, {"status": "fehler", "grund": "unbekannte Adresse"})

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
