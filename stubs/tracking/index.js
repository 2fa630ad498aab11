// Stand-in for the game's socket.io tracking server: prints each event it receives as one JSON line,
// and sends each JSON line typed on its stdin to the clients in the game's namespace as an "event".
// socket.io 1.x speaks the client library's protocol: it takes the client's second connect to a
// namespace, and its polling payloads carry non-ASCII text the way the client decodes it.
const readline = require("readline");

// The client's URL (start/settings.json) gives the port and, as its path, the namespace.
const url = new URL(require("../../start/settings.json").trackingUrl);
const port = Number(process.env.PORT || url.port || 3000);
const io = require("socket.io")(port);

function watch(socket) {
  console.error("connected " + socket.nsp.name + " " + socket.id);
  const onevent = socket.onevent;
  socket.onevent = function (packet) {
    const [event, ...args] = packet.data;
    console.log(JSON.stringify({ namespace: socket.nsp.name, event, args }));
    onevent.call(this, packet);
  };
  socket.on("disconnect", (reason) => console.error("disconnected " + socket.id + " " + reason));
}

io.on("connection", watch);
const game = io.of(url.pathname);
game.on("connection", watch);
readline.createInterface({ input: process.stdin }).on("line", (line) => {
  if (line.trim().length == 0) return;
  try {
    const data = JSON.parse(line);
    game.emit("event", data);
  } catch (e) {
    console.error("not sent: " + e.message);
  }
});
console.error("tracking on port " + port);
