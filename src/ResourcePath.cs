/*
 * Groups asset paths as compile-time string constants in nested static classes, so callers name a
 * path like ResourcePath.SFX.Paddle.HitA01 instead of repeating literals. Paths are
 * slash-separated with no file extension, starting at top-level folders such as InGame, Audio,
 * GameMode, Player, OutGame or Avatar. Because they are const, their values are copied into each
 * calling assembly when it compiles, so a changed path reaches other assemblies only after they
 * are rebuilt. Nothing here loads or checks an asset; a path that names no asset shows up only
 * where a caller uses it.
 */
using UnityEngine;

public static class ResourcePath
{

    /// <summary>
    /// Four icon texture paths, all in InGame/Textures, each file name being a short label such as
    /// scaleup or gravity followed by _icon.
    /// </summary>
    public static class PowerUpIcons
    {
        public const string BigPaddleIcon       = "InGame/Textures/scaleup_icon";
        public const string SmallPaddleIcon     = "InGame/Textures/scaledown_icon";
        public const string LaserGunPaddleIcon  = "InGame/Textures/lasergun_icon";
        public const string GravityGunPaddleIcon = "InGame/Textures/gravity_icon";
    }

    /// <summary>
    /// Paddle model paths by player slot, all in InGame/Paddles with three-digit numbered file
    /// names.
    /// </summary>
    public static class Paddles
    {
        public const string Player1Paddles = "InGame/Paddles/PADDLE001";
        public const string Player3Paddles = "InGame/Paddles/PADDLE003";
        public const string Player4Paddles = "InGame/Paddles/PADDLE002";
    }

    /// <summary>
    /// One path per game mode, all directly in GameMode: single player, co-op and multiplayer.
    /// </summary>
    public static class Manager
    {
        public const string SinglePlayerGame        = "GameMode/SinglePlayerGame";
        public const string CoopGame                = "GameMode/CoopGame";
        public const string MultiplayerGame         = "GameMode/MultiplayerGame";
    }

    /// <summary>
    /// ArcadeLevel and TutorialBlocks.Blocks both sit under GameMode/TrainingWaves.
    /// </summary>
    public static class ArcadeWaves
    {
        public const string ArcadeLevel = "GameMode/TrainingWaves/Level";
    }

    public static class TutorialBlocks
    {
        public const string Blocks = "GameMode/TrainingWaves/TutorialBlocks";
    }

    /// <summary>
    /// Three paths in the Player folder, Player, Player_Host and Player_Client, differing only by
    /// suffix.
    /// </summary>
    public static class Players
    {
        public const string Player = "Player/Player";
        public const string Player_Host = "Player/Player_Host";
        public const string Player_Client = "Player/Player_Client";
    }

    /// <summary>
    /// Both out-of-game paths sit directly in the OutGame folder.
    /// </summary>
    public static class OutGame
    {
        public const string RemoveHMDMessage = "OutGame/RemoveHMDMessage";

        public const string Lobby_Resrc = "OutGame/Lobby";
    }

    /// <summary>
    /// Four portrait paths in Avatar/Portraits numbered 001 to 004, each with the _win suffix, so
    /// Avatar_1 maps to AVATAR001_win and Avatar_4 to AVATAR004_win.
    /// </summary>
    public static class Avatars
    {
        public const string Avatar_1    = "Avatar/Portraits/AVATAR001_win";
        public const string Avatar_2    = "Avatar/Portraits/AVATAR002_win";
        public const string Avatar_3    = "Avatar/Portraits/AVATAR003_win";
        public const string Avatar_4    = "Avatar/Portraits/AVATAR004_win";
    }

    public static class InGame
    {
        /// <summary>
        /// A folder prefix ending in a slash, so a file name can be appended directly: Materials +
        /// "x" gives InGame/Materials/x.
        /// </summary>
        public const string Materials = "InGame/Materials/";

        public const string Ball_01 = "InGame/ball_01";
        /// <summary>
        /// Ball_02 points at BIGBALL004 while Ball_01 points at ball_01, so the constant's number
        /// and the asset's number are unrelated.
        /// </summary>
        public const string Ball_02 = "InGame/BIGBALL004";

        public const string BlockParticles = "InGame/boxbreakeffect";

        /// <summary>
        /// Three sizes of one effect: Large has no suffix, Medium adds _M and Small adds _S.
        /// </summary>
        public const string BlockExplosionLarge = "InGame/boxbreak_explosion_effect";
        public const string BlockExplosionMedium = "InGame/boxbreak_explosion_effect_M";
        public const string BlockExplosionSmall = "InGame/boxbreak_explosion_effect_S";

        /// <summary>
        /// Holds one path, InGame/Energy_Medium, which sits in InGame itself rather than a
        /// subfolder.
        /// </summary>
        public static class Energy
        {
            public const string Medium = "InGame/Energy_Medium";
        }
    }

    public static class Blocks
    {
        /// <summary>
        /// Four opaque block materials in one folder, told apart by colour suffix: none for normal,
        /// blue for hard, green for ball and red for explode.
        /// </summary>
        public static class Mats
        {
            public const string NormalBlockMat  = "InGame/Materials/opaaue/boxMT_opaque";
            public const string HardBlockMat    = "InGame/Materials/opaaue/boxMT_blue_opaque";
            public const string BallBlockMat    = "InGame/Materials/opaaue/boxMT_green_opaque";
            public const string ExplodeBlockMat = "InGame/Materials/opaaue/boxMT_red_opaque";
        }

        /// <summary>
        /// The two crack materials share the Mats folder, with _crack_1 or _crack_2 placed before
        /// _opaque.
        /// </summary>
        public const string HardBlockBreak_1 = "InGame/Materials/opaaue/boxMT_crack_1_opaque";
        public const string HardBlockBreak_2 = "InGame/Materials/opaaue/boxMT_crack_2_opaque";
    }

    public static class Music
    {
        /// <summary>
        /// Path is the folder prefix with its trailing slash, and each Track constant equals Path
        /// followed by GameTrack and a two-digit number, so Path + "GameTrack02" gives Track02.
        /// </summary>
        public static class GameTrack
        {
            public const string Path        = "Audio/Music/GameTracks/";
            public const string Track01     = "Audio/Music/GameTracks/GameTrack01";
            public const string Track02     = "Audio/Music/GameTracks/GameTrack02";
            public const string Track03     = "Audio/Music/GameTracks/GameTrack03";
        }

        public const string MenuMusic           = "Audio/Music/MenuTrack01";

        /// <summary>
        /// These sit directly in Audio/Music, not in the GameTracks subfolder, so they are
        /// different strings from GameTrack.Track01 and Track02 despite sharing file names.
        /// </summary>
        public const string ArcadeMusic         = "Audio/Music/GameTrack01";
        public const string MultiplayerMusic    = "Audio/Music/GameTrack02";

        /// <summary>
        /// The end-of-match file names contain spaces, which the strings must keep exactly.
        /// </summary>
        public const string LoseMusic           = "Audio/Music/Sad End Music V1";
        public const string WinMusic            = "Audio/Music/Happy End Music V1";

    }

    /// <summary>
    /// Most clips share the Audio/Sfx/DorreZa folder; the Win_Lose_goal, Shoot, Event, FenneTec
    /// and Gravity paths are the ones to check separately when moving audio.
    /// </summary>
    public static class SFX
    {
        /// <summary>
        /// Two numbered cannon shot clips plus CannonIn and CannonOut, all in the shared folder.
        /// </summary>
        public const string CannonBallShootSFX01    = "Audio/Sfx/DorreZa/CP_SFX_CannonShoot_01";
        public const string CannonBallShootSFX02    = "Audio/Sfx/DorreZa/CP_SFX_CannonShoot_02";
        public const string CannonIn                = "Audio/Sfx/DorreZa/CP_SFX_CannonIn";
        public const string CannonOut               = "Audio/Sfx/DorreZa/CP_SFX_CannonOut";

        /// <summary>
        /// Both clips come from one alert-tone series, told apart only by the final number, 022 and
        /// 030.
        /// </summary>
        public const string BeatWaveSFX             = "Audio/Sfx/Win_Lose_goal/app_game_interactive_alert_tone_022";
        public const string LoseBallArcadeSFX       = "Audio/Sfx/Win_Lose_goal/app_game_interactive_alert_tone_030";

        public const string BallShoot               = "Audio/Sfx/Shoot/Photon_gun_shot";

        /// <summary>
        /// Three goal clips from two folders: 01 from Event, while 02 and 03 share a folder and are
        /// named Goal V1 and Goal V2 with spaces.
        /// </summary>
        public const string GoalScored01            = "Audio/Sfx/Event/GoalScore1";
        public const string GoalScored02            = "Audio/Sfx/FenneTec/Goal V1";
        public const string GoalScored03            = "Audio/Sfx/FenneTec/Goal V2";

        public const string Countdown               = "Audio/Sfx/DorreZa/CP_SFX_StartCountdown";
        public const string Alert                   = "Audio/Sfx/DorreZa/CP_SFX_Alert_01";
        public const string ButtonPress             = "Audio/sfx/DorreZa/CP_SFX_ButtonPress_01";

        /// <summary>
        /// LobbyJoin reuses the file that Energy.Collect02 points at, so changing one path leaves
        /// the other on the old clip.
        /// </summary>
        public const string LobbyJoin               = "Audio/Sfx/DorreZa/CP_SFX_PowerUpCollect_02";

        /// <summary>
        /// Hit clips come in series A, C, D and E, each numbered from 01, with six in A and four in
        /// each of the others; Init01 to Init03 form a separate series.
        /// </summary>
        public static class Paddle
        {
            public const string HitA01     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_01";
            public const string HitA02     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_02";
            public const string HitA03     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_03";
            public const string HitA04     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_04";
            public const string HitA05     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_05";
            public const string HitA06     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_A_06";

            public const string HitC01     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_C_01";
            public const string HitC02     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_C_02";
            public const string HitC03     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_C_03";
            public const string HitC04     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_C_04";

            public const string HitD01     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_D_01";
            public const string HitD02     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_D_02";
            public const string HitD03     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_D_03";
            public const string HitD04     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_D_04";

            public const string HitE01     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_01";
            public const string HitE02     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_02";
            public const string HitE03     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_03";
            public const string HitE04     = "Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_04";

            public const string Init01     = "Audio/Sfx/DorreZa/CP_SFX_PaddleInit_01";
            public const string Init02     = "Audio/Sfx/DorreZa/CP_SFX_PaddleInit_02";
            public const string Init03     = "Audio/Sfx/DorreZa/CP_SFX_PaddleInit_03";

        }

        /// <summary>
        /// Series A has four clips and B and C three each; D and E point at ClassicHi and ClassicLo
        /// files instead of lettered ones, four each.
        /// </summary>
        public static class WallHit
        {
            public const string WallHitA01 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_A_01";
            public const string WallHitA02 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_A_02";
            public const string WallHitA03 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_A_03";
            public const string WallHitA04 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_A_04";

            public const string WallHitB01 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_B_01";
            public const string WallHitB02 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_B_02";
            public const string WallHitB03 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_B_03";

            public const string WallHitC01 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_C_01";
            public const string WallHitC02 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_C_02";
            public const string WallHitC03 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_C_03";

            public const string WallHitD01 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicHi_01";
            public const string WallHitD02 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicHi_02";
            public const string WallHitD03 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicHi_03";
            public const string WallHitD04 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicHi_04";

            public const string WallHitE01 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_01";
            public const string WallHitE02 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_02";
            public const string WallHitE03 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_03";
            public const string WallHitE04 = "Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_04";
        }

        /// <summary>
        /// Clips grouped by block kind: six ball-block clips, one energy clip, two explosions,
        /// three cracks for hard blocks, and normal hits in series A and B of three each and C of
        /// two.
        /// </summary>
        public static class Block
        {
            public const string BallBlock01        = "Audio/Sfx/DorreZa/CP_SFX_BallBlock_01";
            public const string BallBlock02        = "Audio/Sfx/DorreZa/CP_SFX_BallBlock_02";
            public const string BallBlock03        = "Audio/Sfx/DorreZa/CP_SFX_BallBlock_03";
            public const string BallBlock04        = "Audio/Sfx/DorreZa/CP_SFX_BallBlock_04";
            public const string BallBlock05        = "Audio/Sfx/DorreZa/CP_SFX_BallBlock_05";
            public const string BallBlock06        = "Audio/Sfx/DorreZa/CP_SFX_BallBlock_06";

            /// <summary>
            /// EnergyBlock01 points at a RocketWhistle file rather than a block clip.
            /// </summary>
            public const string EnergyBlock01      = "Audio/Sfx/DorreZa/CP_SFX_RocketWhistle_01";

            public const string ExplosionBlock01   = "Audio/Sfx/DorreZa/CP_SFX_BlockExplode_01";
            public const string ExplosionBlock02   = "Audio/Sfx/DorreZa/CP_SFX_BlockExplode_02";

            public const string HardBlock01        = "Audio/Sfx/DorreZa/CP_SFX_BlockCrack_01";
            public const string HardBlock02        = "Audio/Sfx/DorreZa/CP_SFX_BlockCrack_02";
            public const string HardBlock03        = "Audio/Sfx/DorreZa/CP_SFX_BlockCrack_03";

            public const string NormalBlockA01    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_A_01";
            public const string NormalBlockA02    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_A_02";
            public const string NormalBlockA03    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_A_03";

            public const string NormalBlockB01    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_B_01";
            public const string NormalBlockB02    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_B_02";
            public const string NormalBlockB03    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_B_03";

            public const string NormalBlockC01    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_C_01";
            public const string NormalBlockC02    = "Audio/Sfx/DorreZa/CP_SFX_BlockHit_C_02";
        }

        /// <summary>
        /// Collect01 to Collect03 are the numbered PowerUpCollect clips; Collect04 points at
        /// RocketWhistle_02, the sibling of the file EnergyBlock01 uses.
        /// </summary>
        public static class Energy
        {
            public const string Collect01           = "Audio/Sfx/DorreZa/CP_SFX_PowerUpCollect_01";
            public const string Collect02           = "Audio/Sfx/DorreZa/CP_SFX_PowerUpCollect_02";
            public const string Collect03           = "Audio/Sfx/DorreZa/CP_SFX_PowerUpCollect_03";
            public const string Collect04           = "Audio/Sfx/DorreZa/CP_SFX_RocketWhistle_02";
        }

        public static class Special
        {
            public static class GravityGun
            {
                public const string Waves01         = "Audio/Sfx/DorreZa/CP_SFX_GravityGun_01";
                public const string Waves02         = "Audio/Sfx/DorreZa/CP_SFX_GravityGun_02";
                public const string Waves03         = "Audio/Sfx/DorreZa/CP_SFX_GravityGun_03";
                /// <summary>
                /// Waves04 is the only gravity clip outside DorreZa, in Audio/Sfx/Gravity.
                /// </summary>
                public const string Waves04         = "Audio/Sfx/Gravity/GravityWaves";
            }

            /// <summary>
            /// Four laser shot variants, Shot01 to Shot04, all in the shared folder.
            /// </summary>
            public static class LaserGun
            {
                public const string Shot01          = "Audio/Sfx/DorreZa/CP_SFX_LaserShot_01";
                public const string Shot02          = "Audio/Sfx/DorreZa/CP_SFX_LaserShot_02";
                public const string Shot03          = "Audio/Sfx/DorreZa/CP_SFX_LaserShot_03";
                public const string Shot04          = "Audio/Sfx/DorreZa/CP_SFX_LaserShot_04";
            }

            /// <summary>
            /// Three rocket launch variants; the Shot names repeat across LaserGun and
            /// RocketLauncher, so callers must qualify them with the class name.
            /// </summary>
            public static class RocketLauncher
            {
                public const string Shot01          = "Audio/Sfx/DorreZa/CP_SFX_RocketLaunch_01";
                public const string Shot02          = "Audio/Sfx/DorreZa/CP_SFX_RocketLaunch_02";
                public const string Shot03          = "Audio/Sfx/DorreZa/CP_SFX_RocketLaunch_03";
            }
        }
    }
}
