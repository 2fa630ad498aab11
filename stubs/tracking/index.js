// Stand-in for the game's socket.io tracking server: prints each event it receives as one JSON line,
// and sends each JSON line typed on its stdin to the connected clients as an "event".
// socket.io 2.x speaks the client's protocol (engine.io 3) and takes its second connect to a namespace.
const readline = require("readline");

const port = Number(process.env.PORT || 3000);
const io = require("socket.io")(port);

function watch(socket) {
  console.error("connected " + socket.nsp.name + " " + socket.id);
  socket.use(([event, ...args], next) => {
    console.log(JSON.stringify({ namespace: socket.nsp.name, event, args }));
    next();
  });
  socket.on("disconnect", (reason) => console.error("disconnected " + socket.id + " " + reason));
}

// The client's URL path (e.g. /clientsiam) is its namespace, so accept any.
io.on("connection", watch);
io.of(/.*/).on("connection", watch);
readline.createInterface({ input: process.stdin }).on("line", (line) => {
  if (line.trim().length == 0) return;
  try {
    const data = JSON.parse(line);
    for (const name in io.nsps) io.nsps[name].emit("event", data);
  } catch (e) {
    console.error("not sent: " + e.message);
  }
});
console.error("tracking on port " + port);
