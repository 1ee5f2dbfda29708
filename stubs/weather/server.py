"""Stand-in for the weather service (xoap.weather.com), the map image host and the internet.

Run as `python3 server.py PORT`; it listens on 127.0.0.1 as the forward proxy that the program's
requests are sent to (http_proxy, or the program's own proxy settings). Readings are computed from
the climate figures in places.csv for the current date and hour, so the same place, hour and unit
give the same answer. Map urls of maps.xml get a BMP drawn for the request; any other host gets a
short page, which the program's connectivity check counts as online.
"""
import csv, datetime, math, os, random, struct, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, "places.csv"), newline="") as f:
    PLACES = list(csv.DictReader(f))
DAYS = ["Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"]
POINTS = ["N", "NE", "E", "SE", "S", "SW", "W", "NW"]


def day_rng(place, day):
    return random.Random("%s %s" % (place["id"], day.isoformat()))


def reading(place, when):
    """Temperature (F), humidity (%), wind (mph), wind point and chance of rain (%) at an hour."""
    rng = day_rng(place, when.date())
    season = -math.cos(2 * math.pi * (when.timetuple().tm_yday - 15) / 365.25)
    mean = float(place["mean_f"]) + float(place["season_swing_f"]) * season + rng.uniform(-6, 6)
    daily = math.cos(2 * math.pi * (when.hour - 15) / 24)
    tmp = mean + float(place["daily_swing_f"]) * daily
    hmid = min(100, max(5, float(place["humidity"]) + rng.uniform(-12, 12) - 10 * daily))
    wind = float(place["wind_mph"]) * rng.uniform(0.4, 1.6) * (1 + 0.2 * daily)
    ppcp = min(100, max(0, int(round((hmid - 55 + rng.uniform(-20, 30)) / 10.0)) * 10))
    return tmp, hmid, wind, POINTS[rng.randrange(8)], ppcp


def feels_like(t, hmid, wind):
    if t <= 50 and wind > 3:
        v = wind ** 0.16
        return 35.74 + 0.6215 * t - 35.75 * v + 0.4275 * t * v
    if t >= 80:
        h = hmid
        return (-42.379 + 2.04901523 * t + 10.14333127 * h - 0.22475541 * t * h - 0.00683783 * t * t
                - 0.05481717 * h * h + 0.00122874 * t * t * h + 0.00085282 * t * h * h - 0.00000199 * t * t * h * h)
    return t


def condition(t, hmid, ppcp, night=False):
    if ppcp >= 60:
        return "Snow" if t <= 32 else "Rain"
    if ppcp >= 30:
        return "Snow Showers" if t <= 32 else "Scattered Showers"
    if hmid >= 80:
        return "Cloudy"
    if hmid >= 60:
        return "Partly Cloudy"
    return "Clear" if night else "Sunny"


class Units:
    def __init__(self, metric):
        self.metric = metric
        self.head = ("C", "km", "km/h", "mb") if metric else ("F", "mi", "mph", "in")

    def tmp(self, f):
        return str(int(round((f - 32) * 5 / 9.0 if self.metric else f)))

    def speed(self, mph):
        return str(int(round(mph * 1.609 if self.metric else mph)))

    def dist(self, mi):
        return "%.1f" % (mi * 1.609 if self.metric else mi)

    def bar(self, inches):
        return "%.1f" % (inches * 33.8639) if self.metric else "%.2f" % inches


def el(name, text):
    return "<%s>%s</%s>" % (name, escape(str(text)), name)


def wind(u, mph, point):
    return "<wind>%s%s</wind>" % (el("s", u.speed(mph)), el("t", point))


def part(u, place, when, p, detailed):
    t, hmid, mph, point, ppcp = reading(place, when)
    text = condition(t, hmid, ppcp, p == "n")
    if detailed:
        text = "%s. %s near %s%s. Winds %s at %s %s. Chance of precipitation %d%%." % (
            text, "High" if p == "d" else "Low", u.tmp(t), u.head[0], point, u.speed(mph), u.head[2], ppcp)
    return '<part p="%s">%s%s%s%s</part>' % (p, el("t", text), el("ppcp", ppcp), el("hmid", int(hmid)), wind(u, mph, point))


def days(u, place, now, tag, detailed):
    out = ["<%s>%s" % (tag, el("lsup", now.strftime("%m/%d/%y %I:%M %p Local Time")))]
    for d in range(10):
        day = datetime.datetime.combine(now.date() + datetime.timedelta(days=d), datetime.time())
        temps = [reading(place, day.replace(hour=h))[0] for h in range(24)]
        out.append('<day d="%d" t="%s" dt="%s">%s%s%s%s</day>' % (
            d, DAYS[int(day.strftime("%w"))], day.strftime("%b %d"), el("hi", u.tmp(max(temps))), el("low", u.tmp(min(temps))),
            part(u, place, day.replace(hour=14), "d", detailed), part(u, place, day.replace(hour=2), "n", detailed)))
    return "".join(out) + "</%s>" % tag


def weather(place, query, now):
    u = Units(query.get("unit", ["s"])[0] == "m")
    head = "<head><locale>en_US</locale>%s%s%s%s</head>" % tuple(el(n, v) for n, v in zip(("ut", "ud", "us", "up"), u.head))
    loc = '<loc id="%s">%s%s%s%s</loc>' % (place["id"], el("dnam", "%s, %s" % (place["name"], place["state"])),
                                           el("tm", now.strftime("%I:%M %p")), el("lat", place["lat"]), el("lon", place["lon"]))
    out = ['<?xml version="1.0" encoding="ISO-8859-1"?><weather ver="2.0">', head, loc]
    if "cc" in query:
        t, hmid, mph, point, ppcp = reading(place, now)
        tc = (t - 32) * 5 / 9.0
        a = math.log(hmid / 100.0) + 17.62 * tc / (243.12 + tc)
        dewp = (243.12 * a / (17.62 - a)) * 9 / 5.0 + 32
        out.append("<cc>%s%s%s%s%s<bar>%s<d>steady</d></bar>%s%s%s%s</cc>" % (
            el("lsup", now.strftime("%m/%d/%y %I:%M %p Local Time")), el("obst", "%s, %s" % (place["name"], place["state"])),
            el("tmp", u.tmp(t)), el("flik", u.tmp(feels_like(t, hmid, mph))), el("t", condition(t, hmid, ppcp, not 6 <= now.hour < 18)),
            el("r", u.bar(29.92 + (60 - hmid) / 100.0)), wind(u, mph, point), el("hmid", int(hmid)),
            el("vis", u.dist(3 if ppcp >= 60 else 10)), el("dewp", u.tmp(dewp))))
    if "hbhf" in query:
        out.append("<hbhf>%s" % el("lsup", now.strftime("%m/%d/%y %I:%M %p Local Time")))
        for h in range(1, 25):
            when = now + datetime.timedelta(hours=h)
            t, hmid, mph, point, ppcp = reading(place, when)
            out.append('<hour h="%d" c="%d">%s%s%s%s%s%s</hour>' % (
                h - 1, when.hour, el("tmp", u.tmp(t)), el("flik", u.tmp(feels_like(t, hmid, mph))),
                el("t", condition(t, hmid, ppcp, not 6 <= when.hour < 18)), el("ppcp", ppcp), el("hmid", int(hmid)), wind(u, mph, point)))
        out.append("</hbhf>")
    if "dayf" in query:
        out.append(days(u, place, now, "dayf", False))
    if "dayd" in query:
        out.append(days(u, place, now, "dayd", True))
    return "".join(out) + "</weather>"


def search(where):
    q = where.strip().lower()
    locs = ['<loc id="%s" type="1">%s</loc>' % (p["id"], escape("%s, %s" % (p["name"], p["state"])))
            for p in PLACES if q and (p["name"].lower().startswith(q) or p["zip"] == q)]
    return '<?xml version="1.0" encoding="ISO-8859-1"?><search ver="2.0">%s</search>' % "".join(locs)


def bmp(width, height, pixel):
    """A 24-bit BMP whose colour at (x, y) is pixel(x, y)."""
    pad = b"\0" * ((4 - width * 3 % 4) % 4)
    rows = [b"".join(bytes(pixel(x, y)[::-1]) for x in range(width)) + pad for y in reversed(range(height))]
    data = b"".join(rows)
    return (b"BM" + struct.pack("<IHHI", 54 + len(data), 0, 0, 54)
            + struct.pack("<IiiHHIIiiII", 40, width, height, 1, 24, 0, len(data), 2835, 2835, 0, 0) + data)


def scale(value, low, high):
    """Blue for low through green to red for high."""
    f = min(1.0, max(0.0, (value - low) / float(high - low)))
    return (int(255 * f), int(255 * (1 - abs(2 * f - 1))), int(255 * (1 - f)))


def weather_map(region, kind, now):
    """Each place of the region (all places for 'us') as a disc coloured by its current reading."""
    places = [p for p in PLACES if region == "us" or region == ("west" if float(p["lon"]) < -100 else "east")]
    if not places or kind not in ("temperature", "humidity"):
        return None
    lats, lons = [float(p["lat"]) for p in places], [float(p["lon"]) for p in places]
    w, h = 400, 280
    dots = []
    for p in places:
        x = 40 + (float(p["lon"]) - min(lons)) / max(1.0, max(lons) - min(lons)) * (w - 80)
        y = 40 + (max(lats) - float(p["lat"])) / max(1.0, max(lats) - min(lats)) * (h - 80)
        t, hmid = reading(p, now)[:2]
        dots.append((x, y, scale(t, 0, 100) if kind == "temperature" else scale(hmid, 20, 100)))

    def pixel(x, y):
        for dx, dy, colour in dots:
            if (x - dx) ** 2 + (y - dy) ** 2 <= 144:
                return colour
        return (214, 222, 230)
    return bmp(w, h, pixel)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        host = (url.hostname or self.headers.get("Host", "")).split(":")[0].lower()
        query = parse_qs(url.query, keep_blank_values=True)
        now = datetime.datetime.now().replace(minute=0, second=0, microsecond=0)
        kind, body = "text/html", b"<html><body>online</body></html>"
        if host == "xoap.weather.com":
            kind = "text/xml"
            if url.path == "/search/search":
                body = search(query.get("where", [""])[0]).encode("latin-1")
            else:
                place = [p for p in PLACES if url.path == "/weather/local/" + p["id"]]
                body = (weather(place[0], query, now) if place else
                        '<error><err type="2">Invalid location provided</err></error>').encode("latin-1")
        elif host.endswith(".example"):
            parts = url.path.strip("/").split("/")
            image = weather_map(parts[0], parts[-1].split(".")[0], now) if len(parts) == 2 else None
            if image is None:
                self.send_error(404)
                return
            kind, body = "image/bmp", image
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
