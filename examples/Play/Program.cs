// The host's part: runs the frames that Unity would run and reads the player's commands from
// standard input, one a line; after each it prints what the player would see.
using System;
using System.Linq;
using Quadris3D;
using UnityEngine;

// The scene must exist before the first frame, because Game.Start builds the field only when a
// Step runs it.
var scene = new Scene();
// Application.LoadLevel ends in this callback after every object is destroyed; the closure
// replaces scene, so later commands and Show read the new game.
Engine.loadLevel = name => scene = new Scene();
// Runs Start on every behaviour, which creates the field, and lets running coroutines finish
// before the first picture.
Scene.Settle();
Show();

string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
  var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
  if (word.Length == 0) continue;
  Console.WriteLine("> " + line);
  // Read again for each command, since restart replaces scene.
  var game = scene.game;
  switch (word[0])
  {
    case "tap": Scene.Tap(scene.CellPoint(int.Parse(word[1]), int.Parse(word[2]))); break;
    // Starts at the figure's first block, which Show marks with @.
    case "drag": Scene.Drag(game.field.figure.blockList[0].GetScreenCoord(), scene.CellPoint(int.Parse(word[1]), int.Parse(word[2]))); break;
    case "bomb":
      if (game.bombCollector.bomb == null) Console.WriteLine("no bomb");
      else Scene.Tap(Camera.main.WorldToScreenPoint(game.bombCollector.bomb.transform.position));
      break;
    // 300 pixels is well past the 50 pixels under which Game.Turn does nothing; a positive x turns
    // the camera 90 degrees one way.
    case "turn": Scene.DragOnNothing(new Vector3(word[1] == "left" ? -300 : 300, 0)); break;
    case "zoom": Scene.DragOnNothing(new Vector3(0, word[1] == "in" ? 300 : -300)); break;
    case "hint": game.Hint(); break;
    case "share": scene.buttonControl.ShareText(); break;
    case "restart": scene.buttonControl.RestartLevel(); break;
    // Input.EndFrame clears the key after one Step, which Settle then runs.
    case "escape": Input.keyDown = KeyCode.Escape; break;
    case "wait":
      // Each Step is 0.02 seconds, so wait 1 runs about 50 frames.
      for (float t = 0; t < float.Parse(word[1]); t += Engine.frameTime) Engine.Step();
      break;
    default:
      Console.WriteLine("commands: tap U V, drag U V, bomb, turn left|right, zoom in|out, hint, share, restart, escape, wait SECONDS");
      // An unknown command skips Settle and Show.
      continue;
  }
  Scene.Settle();
  if (!Engine.quit) Show();
}

void Show()
{
  var game = scene.game;
  var field = game.field;
  var camera = Camera.main.transform.position;
  // The starting camera at 0, 0, -10 gives Atan2(0, 10) = 0, the front; adding 360 before the
  // modulo keeps the result from 0 to 360.
  var angle = (Math.Atan2(camera.x, -camera.z) * 180 / Math.PI + 360) % 360;
  Console.WriteLine($"camera at {angle:0} degrees (0 front, 90 right, 180 back, 270 left), {camera.magnitude:0} from the centre");
  Console.WriteLine("   u 000000000011");
  Console.WriteLine("     012345678901");
  // v counts down so the top row prints first; u spans Store.xLength * 4 cells, the walls laid
  // side by side.
  for (int v = Store.yLength; v >= 0; v--)
  {
    var row = Enumerable.Range(0, Store.xLength * 4).Select(u => field.GetCellFromUV(u, v))
      .Select(c => !c.isOn ? '.' : c.tile == TileType.Bomb ? '*' : c.tile == TileType.OriginSelected ? '#' : 'o');
    Console.WriteLine($"v {v}  " + string.Concat(row));
  }
  Console.WriteLine("(o lit, # selected, * bomb, . off; @ the block that drag moves)");
  var current = Shape(field.figure.blockList);
  var next = Shape(field.placeNext.GetComponentsInChildren<Block>(true).ToList());
  Console.WriteLine("current next");
  for (int i = 0; i < Math.Max(current.Length, next.Length); i++)
    Console.WriteLine($"{(i < current.Length ? current[i] : ""),-8}{(i < next.Length ? next[i] : "")}");
  Console.WriteLine($"score {game.scoreText.text}   hi score {game.hiScoreText.text}");
  if (game.bombCollector.bomb != null)
    Console.WriteLine("a bomb waits above the field; bomb taps it");
}

// The figure's blocks, u to the right and v upwards, as they would lie on a wall.
string[] Shape(System.Collections.Generic.List<Block> blocks)
{
  return Enumerable.Range(0, blocks.Max(b => b.y) + 1).Reverse()
    .Select(v => string.Concat(Enumerable.Range(0, blocks.Max(b => b.x) + 1)
      .Select(u => blocks[0].x == u && blocks[0].y == v ? '@' : blocks.Any(b => b.x == u && b.y == v) ? 'x' : '.')))
    .ToArray();
}
