/*
 * Groups the string constants the game matches against: tag names, layer names, scene names, a key
 * for the player's name and three music track titles. Each class holds only const strings, so
 * every value is inlined wherever it is used.
 */
using UnityEngine;

public class Tag
{
    public const string Ball = "Ball";
    public const string Paddle = "Paddle";
    public const string ExplosionFX = "ExplosionFX";
    public const string Center = "Center";
    public const string Bounds = "Bounds";
    public const string WallHitFX = "WallHitFX";
    public const string BackWall = "BackWall";
}

public class Layer
{
    public const string Paddle = "Paddle";
    public const string Level = "Level";
    public const string Block = "Block";
    public const string Pod = "Pod";
}

public class Scenes
{
	public const string Lobby = "Lobby";
	public const string MultiplayerLobby = "MultiplayerLobby";
}

public class Constants
{
    public const string NAME_KEY = "player_name";
}

public class GameTrack
{
    public const string Track01 = "Digital Showdown";
    public const string Track02 = "Transistor";
    public const string Track03 = "Silicon Sparks";

}
