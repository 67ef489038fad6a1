// The start: plays Unity's part for the game, with commands read from standard input (see README).
Game.Start(args.Length > 0 ? args[0] : null);
string line;
while (Game.Running && (line = System.Console.ReadLine()) != null)
{
    Game.Run(line);
}
