// The start: loads the scene and runs the player loop until the game quits.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        MainScene.Load();
        Player.Run();
    }
}
