#!/usr/bin/env python3
"""Stand-in for the product update server (productupdates.example), which cannot be reached here.

It serves the files of one folder for any URL whose file name is in that folder, answering as the
HTTP proxy of the program: start the program with http_proxy=http://127.0.0.1:PORT and Help >
Check for updates asks this server for FaxRoutingManifest.xml and the files it lists.

Usage: python3 stubs/update_server.py FOLDER [PORT]   (PORT defaults to 8888)
"""
import http.server
import os
import sys
import urllib.parse

FOLDER = sys.argv[1]
PORT = int(sys.argv[2]) if len(sys.argv) > 2 else 8888


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        name = os.path.basename(urllib.parse.urlparse(self.path).path)
        path = os.path.join(FOLDER, name)
        if not name or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, 'rb') as f:
            body = f.read()
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.ThreadingHTTPServer(('127.0.0.1', PORT), Handler).serve_forever()
