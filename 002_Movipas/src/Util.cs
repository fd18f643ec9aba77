/*
 * Holds the game-wide shared state as static properties: the component references created by Game1
 * and SceneController, the fonts and safe area set in LoadContent, the active controller index,
 * the high-score table, GameLevel and the error flag. It derives the per-player pad state and
 * signed-in gamer from ControllerIndex. It reads and writes the high scores and GameLevel as a
 * binary file opened through StorageComponent. The layout is a header signature, a 16-bit version,
 * one 32-bit value per score, a level byte and a footer signature. LoadHiScore accepts versions up
 * to 2 and leaves the scores at their defaults when a check fails.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using UtilityLibrary;
using UtilityLibrary.Input;

namespace Movipas
{
    //**********************************************************************
    // ユーティリティー
    //**********************************************************************
    internal static class Util
    {
        public static GraphicsDeviceManager Graphics { get; set; }
        public static SceneController SceneController { get; set; }
        public static BackGroundLoader BackGroundLoader { get; set; }
        public static UtilityLibrary.FadeComponent FadeComponent
        { get; set; }
        public static UtilityLibrary.StorageComponent StorageComponent
        { get; set; }
        public static UtilityLibrary.PauseComponent PauseComponent
        { get; set; }
        public static UtilityLibrary.SoundComponent SoundComponent
        { get; set; }

        public static SpriteFont MediumFont { get; set; }
        public static SpriteFont LargeFont { get; set; }
        /// <summary>
        /// Central 80% of the viewport, computed once in Game1.LoadContent.
        /// </summary>
        public static Rectangle SafeAreaRect { get; set; }

        public static UtilityLibrary.Input.InputComponent Input { get; set; }
        /// <summary>
        /// Index of the controller the player uses; CurrentPadState and PlayerGamer treat 0 to 3 as
        /// valid and any other value as no player.
        /// </summary>
        public static byte ControllerIndex { get; set; }
        //ゲームプレイ中のハイスコアテーブル
        public static int[] HiScores { get; private set; }

        public static byte GameLevel { get; set; }
        public const int DefaultHiScore = 10000;
        public const int MaxScore = 99999999;
        /// <summary>
        /// Set by Game1 after an exception; Game1 then stops drawing components and exits once the
        /// box closes, and SceneController stops changing scenes.
        /// </summary>
        public static bool ShowError { get; set; }
        // ファイル識別子
        const ushort FileVersion = 2;

        public static VirtualPadState CurrentPadState
        {
            get
            {
                // Returns null instead of indexing when ControllerIndex is above 3.
                return (0 <= Util.ControllerIndex
                      && Util.ControllerIndex <= 3 ?
                            Util.Input.VirtualPadStates[Util.ControllerIndex] : null);
            }
        }

        public static bool IsGuideVisible
        {
            get
            {
                // True while the platform guide or the storage component's own UI is visible;
                // SceneController holds back a pending scene change for that time.
                return Guide.IsVisible || Util.StorageComponent.IsVisible;
            }
        }

        public static bool IsSignInPlayer
        {
            get
            {
                return PlayerGamer != null;
            }
        }

        public static Microsoft.Xna.Framework.GamerServices.SignedInGamer PlayerGamer
        {
            get
            {
                if (0 <= Util.ControllerIndex && Util.ControllerIndex <= 3)
                {
                    // Looks up the signed-in gamer at the same index; IsSignInPlayer is true only
                    // when this lookup gives a non-null result.
                    return Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[(PlayerIndex)
                                ControllerIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Creates the three-entry table on the first call only and resets every entry to 10000 on
        /// each call, so LoadHiScore can fall back to the defaults by returning early.
        /// </summary>
        public static void InitHiScore()
        {
            //ハイスコア用配列を作成する　
            if (HiScores == null)
            {
                HiScores = new int[3];
            }

            //ハイスコアをデフォルトの値で初期化する                
            for (int count = 0; count < HiScores.Length; count++)
            {
                HiScores[count] = DefaultHiScore;
            }
        }
        
        /// <summary>
        /// Compares the next ushort with each character in turn; a mismatch returns at once,
        /// leaving the stream part-way through the signature.
        /// </summary>
        private static bool ReadSignature(BinaryReader reader, string signature)
        {
            foreach (char c in signature)
            {
                if (reader.ReadUInt16() != c)
                {
                    return false;
                }
            }

            return true;
        }

        private static void WriteSignature(BinaryWriter writer, string signature)
        {
            foreach (char c in signature)
            {
                writer.Write((ushort)c);
            }
        }

        public static void LoadHiScore()
        {
            //ハイスコアを初期化する
            InitHiScore();

            //セーブデータを読み込む
            using BinaryReader reader = new BinaryReader(StorageComponent.OpenFile(Resources.FileName, true));

            // With three scores the size check needs (header + footer characters) × 2 + 2 + 12
            // bytes; for example, 4-character signatures would need at least 30 bytes.
            int length = HiScores.Length;

            // The minimum size is header (2 bytes a character), version (2), scores (4 each) and
            // footer (2 bytes a character); it does not include the level byte.
            if (reader.BaseStream.Length < (Resources.FileHeader.Length + Resources.FileFooter.Length) * 2 + 2 + length * 4)
            {
                return;
            }

            if (!ReadSignature(reader, Resources.FileHeader))
            {
                return;
            }

            ushort version = reader.ReadUInt16();
            // Files in a later format are rejected; versions 1 and 2 are both read and differ only
            // in the level byte.
            if (version > Util.FileVersion)
            {
                return;
            }

            int[] scores = new int[length];
            for (int count = 0; count < length; count++)
            {
                scores[count] = reader.ReadInt32();
                // Any score outside 0 to 99,999,999 discards the whole file, not just that entry.
                if (scores[count] < 0 || scores[count] > MaxScore)
                {
                    return;
                }
            }

            // Version 1 files have no level byte, so GameLevel becomes 0 and the footer is read
            // straight after the scores.
            if (version > 1)
            {
                GameLevel = reader.ReadByte();
            }
            else
            {
                GameLevel = 0;
            }

            if (!ReadSignature(reader, Resources.FileFooter))
            {
                return;
            }
            
            // Scores reach HiScores only after the footer matches, so when any check above fails
            // all three stay at 10000.
            for (int count = 0; count < length; count++)
            {
                HiScores[count] = scores[count];
            }
        }

        public static void SaveHiScore()
        {
            //セーブデータを保存する
            FileStream stream = StorageComponent.OpenFile(Resources.FileName, false);
            // Nothing is written when storage returns no stream.
            if (stream == null)
            {
                return;
            }

            using BinaryWriter writer = new BinaryWriter(stream);

            // Writes the fields in the order LoadHiScore reads them; the version is the ushort
            // constant and takes 2 bytes, and GameLevel takes 1 byte.
            WriteSignature(writer, Resources.FileHeader);
            writer.Write(Util.FileVersion);
            foreach (int score in HiScores)
            {
                writer.Write(score);
            }
            writer.Write(GameLevel);
            // The using declaration closes the writer, and with it the stream, when the method
            // returns after the footer.
            WriteSignature(writer, Resources.FileFooter);
        }

        /// <summary>
        /// 線を引く
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="colorTexture"></param>
        /// <param name="location"></param>
        /// <param name="angle"></param>
        public static void DrawLine(SpriteBatch spriteBatch, Texture2D colorTexture, Point location, int angle)
        {
            // First pass draws an 80×6 black bar, rotated by angle degrees about its top-left
            // corner; the destination rectangle stretches colorTexture to that size.
            spriteBatch.Draw(colorTexture,
                new Rectangle(
                    location.X,
                    location.Y,
                    80,
                    6),
                default(Rectangle?),
                Color.Black,
                MathHelper.ToRadians(angle),//回転
                Vector2.Zero,
                SpriteEffects.None,//表示反転
                0//描画順
            );

            // Second pass draws the same bar 4 pixels high in white from the same corner, so the
            // black bar shows as a 2-pixel edge along one side.
            spriteBatch.Draw(colorTexture,
                new Rectangle(
                    location.X,
                    location.Y,
                    80,
                    4),
                default(Rectangle?),
                Color.White,
                MathHelper.ToRadians(angle),//回転
                Vector2.Zero,
                SpriteEffects.None,//表示反転
                0//描画順
            );
        }
    }
}
