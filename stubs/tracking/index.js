// Stand-in for the game's socket.io tracking server: prints each event it receives as one JSON line.
const { Server } = require("socket.io");

const port = Number(process.env.PORT || 3000);
const io = new Server(port, { allowEIO3: true });

function watch(socket) {
  console.error("connected " + socket.nsp.name + " " + socket.id);
  socket.onAny((event, ...args) => {
    console.log(JSON.stringify({ namespace: socket.nsp.name, event, args }));
  });
  socket.on("disconnect", (reason) => console.error("disconnected " + socket.id + " " + reason));
}

// The client's URL path (e.g. /clientsiam) is its namespace, so accept any.
io.on("connection", watch);
io.of(/.*/).on("connection", watch);
console.error("tracking on port " + port);
