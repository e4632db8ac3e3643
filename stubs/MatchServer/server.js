// Stands in for the game's match server (WebsocketsManager): pairs the players who ask for a match and passes their acts between them.
const http = require("http");
const { Server } = require("socket.io");

const port = Number(process.argv[2] || 4000);
const queue = [];
let matchCount = 0;

const server = http.createServer();
const io = new Server(server, { allowEIO3: true, transports: ["websocket", "polling"] });

io.on("connection", (socket) => {
	const deviceId = String(socket.handshake.query.deviceId || socket.id);
	console.log("connected " + deviceId + " (" + socket.handshake.query.device + ")");

	socket.on("match", (message, ack) => {
		if (socket.data.match || queue.includes(socket)) {
			console.log("match from " + deviceId + " ignored: already " + (socket.data.match ? "in " + socket.data.match.id : "waiting"));
		}
		else {
			socket.data.info = message && message.playerInfo ? message.playerInfo : null;
			queue.push(socket);
			console.log("queued " + deviceId + " (" + queue.length + " waiting)");
		}
		if (typeof ack === "function") {
			ack({ deviceId: deviceId, waiting: queue.length });
		}
		if (queue.length >= 2) {
			startMatch(queue.splice(0, 2));
		}
	});

	socket.on("act", (message) => {
		const match = socket.data.match;
		if (!match) {
			console.log("act from " + deviceId + " outside a match dropped");
			return;
		}
		if (message && typeof message === "object") {
			message.playerId = deviceId;
		}
		const others = match.sockets.filter((other) => other !== socket);
		others.forEach((other) => other.emit("act", message));
		console.log("act " + (message ? message.key : "") + " from " + deviceId + " to " + others.length + " in " + match.id);
	});

	socket.on("finish", (message) => {
		const match = socket.data.match;
		console.log("finish from " + deviceId + (match ? " in " + match.id : "") + ": " + JSON.stringify(message));
		leave(socket);
	});

	socket.on("disconnect", (reason) => {
		console.log("disconnected " + deviceId + " (" + reason + ")");
		const index = queue.indexOf(socket);
		if (index >= 0) {
			queue.splice(index, 1);
		}
		const match = socket.data.match;
		if (match) {
			leave(socket);
			match.sockets.forEach((other) => other.emit("leaveMatch", { deserterId: deviceId, match: match.data }));
			if (match.sockets.length > 0) {
				console.log("leaveMatch " + deviceId + " sent to " + match.sockets.length + " in " + match.id);
			}
		}
	});
});

function startMatch(sockets) {
	matchCount++;
	const id = "match-" + matchCount;
	const players = sockets.map((socket, index) => ({
		id: String(socket.handshake.query.deviceId || socket.id),
		socket: socket.id,
		team: id + "-team-" + index,
		fake: false,
		info: socket.data.info,
		masterId: index,
		isInGame: true
	}));
	const data = {
		id: id,
		state: "started",
		rating: false,
		mode: "1vs1",
		teams: players.map((player, index) => ({ id: player.team, number: index, players: [player] })),
		players: players
	};
	const match = { id: id, data: data, sockets: sockets.slice() };
	sockets.forEach((socket) => {
		socket.data.match = match;
		socket.emit("startMatch", { match: data });
	});
	console.log("startMatch " + id + ": " + players.map((player) => player.id + " (master " + player.masterId + ")").join(" vs "));
}

function leave(socket) {
	const match = socket.data.match;
	if (match) {
		match.sockets = match.sockets.filter((other) => other !== socket);
		socket.data.match = null;
	}
}

server.listen(port, "127.0.0.1", () => {
	console.log("match server stand-in at http://127.0.0.1:" + server.address().port + "/socket.io/");
});
