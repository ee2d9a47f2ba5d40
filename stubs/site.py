# Stand-in for the listings site: serves the ads and users of a data file on 127.0.0.1.
# python3 stubs/site.py PORT DATA.json (PORT 0 takes a free one); prints the port once it listens.
import json, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

data = json.load(open(sys.argv[2]))


class Site(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        arg = {k: v[0] for k, v in parse_qs(url.query).items()}.get
        if url.path == "/api/ads":
            page = int(arg("page", 1))
            body = [{k: a[k] for k in ("id", "title", "userId")} for a in data["ads"]
                    if arg("q", "").lower() in a["title"].lower() and arg("category", "") in ("", a["category"])][3 * page - 3:3 * page]
        elif url.path.startswith("/api/users/") and url.path[11:] in data["users"]:
            body = data["users"][url.path[11:]]
        else:
            return self.send_error(404)
        self.send_response(200)
        self.end_headers()
        self.wfile.write(json.dumps({"data": body}).encode())


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Site)
print(server.server_port, flush=True)
server.serve_forever()
