// The example start: it does the engine's part for the game's scripts, one command a line (README.md).
using System;
using System.Linq;
using SDK.Api;
using UnityEngine;

var sdk = new SDKControl();
// Every public event of SDKControl gets a handler that prints the event's name, so the output
// shows the order of SDK callbacks, which the StartSDK test checks.
foreach (var sdkEvent in typeof(SDKControl).GetEvents())
	sdkEvent.AddEventHandler(sdk, new EventHandler<EventArgs>((sender, e) => Console.WriteLine(sdkEvent.Name)));
var quit = false;
// A quit raised during a command ends the loop before the next line is read, so lines after "sdk
// exit" never run.
Application.quitting += () => quit = true;
GameObject ball = null;
BallController script = null;
var sightEnd = new Transform();
string line;
string[] w = null;
while (!quit && (line = Console.ReadLine()) != null) {
	// Empty entries are dropped, so a blank line yields no words, FirstOrDefault gives null and no
	// case runs.
	w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	switch (w.FirstOrDefault()) {
	case "obj":
		var obj = new GameObject(w[1]) { tag = w[2] };
		obj.AddComponent<Collider2D>();
		// A position needs words 3 and 4, hence more than four words; on a fresh run "obj w water
		// 0 -1 water" places w at (0, -1, 0) and adds layer "water" at index 1, after "Default".
		if (w.Length > 4)
			obj.transform.position = At(3);
		if (w.Length > 5) {
			if (LayerMask.NameToLayer(w[5]) < 0)
				LayerMask.layers.Add(w[5]);
			obj.layer = LayerMask.NameToLayer(w[5]);
		}
		break;
	case "play":
		foreach (var tag in new[] { "life_label", "ring_label", "score_label" })
			new GameObject(tag) { tag = tag }.AddComponent<UILabel>();
		ball = new GameObject("ball");
		ball.AddComponent<Rigidbody2D>();
		script = ball.AddComponent<BallController>();
		script.ballAnimator = ball.AddComponent<Animator>();
		// Each AudioClip field gets a clip named after the field, so a played sound prints as
		// "Play" plus that field's name.
		foreach (var clip in typeof(BallController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			clip.SetValue(script, new AudioClip { name = clip.Name });
		script.sightStart = ball.transform;
		script.sightEnd = sightEnd;
		script.maxSpeed = 2;
		Sight();
		// Awake and Start are sent by hand because the stub's AddComponent runs neither.
		ball.SendMessage("Awake");
		ball.SendMessage("Start");
		break;
	case "hit":
		ball.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = GameObject.Find(w[1]) });
		break;
	case "enter":
		ball.SendMessage("OnTriggerEnter2D", GameObject.Find(w[1]).GetComponent<Collider2D>());
		break;
	case "send":
		ball.SendMessage(w[1]);
		break;
	case "axis":
		Input.horizontal = float.Parse(w[1]);
		break;
	case "key":
		Input.keysDown.Add(Enum.Parse<KeyCode>(w[1]));
		break;
	case "move":
		ball.transform.position = At(1);
		Sight();
		break;
	case "frames":
		// Each frame updates the sight, runs FixedUpdate and then Update, and advances stub time
		// by 0.02 s to resume due coroutines. It then clears the keys, so a "key" command counts
		// for one frame only; the loop stops early once the ball is destroyed.
		for (var i = int.Parse(w[1]); i > 0 && GameObject.live.Contains(ball); i--) {
			Sight();
			ball.SendMessage("FixedUpdate");
			ball.SendMessage("Update");
			MonoBehaviour.Frame(0.02f);
			Input.keysDown.Clear();
		}
		break;
	case "sdk":
		if (w[1] == "start")
			sdk.startSDK();
		else if (w[1] == "exit")
			sdk.exitApp();
		else if (w[1] == "show")
			sdk.showTest(string.Join(" ", w.Skip(2)));
		break;
	}
	// After LoadLevel empties GameObject.live, no status line is printed until the next "play".
	if (GameObject.live.Contains(ball))
		Console.WriteLine($"lives {Label("life_label")} | {Label("ring_label")} | {Label("score_label")} | pos {ball.transform.position}"
			+ $" scale {ball.transform.localScale} vel {script.rigidbody2D.velocity} gravity {script.rigidbody2D.gravityScale}");
}

Vector3 At(int i) => new Vector3(float.Parse(w[i]), float.Parse(w[i + 1]), 0);

// The sight line goes from the ball's centre to 1 below, as a child of the ball would.
void Sight() => sightEnd.position = new Vector3(ball.transform.position.x, ball.transform.position.y - 1, 0);

string Label(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<UILabel>().text;
