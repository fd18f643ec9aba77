/*
 * Starts the game: creates a Game1, runs its loop with Run, and disposes it once Run returns.
 */
namespace Movipas
{
    /// <summary>
    /// メインプログラム
    /// </summary>
    static class Program
    {
        #region メインエントリポイント
        /// <summary>
        /// メインエントリポイント
        /// </summary>
        static void Main(string[] args)
        {
            using (var game = new Game1())
            {
                game.Run();
            }
        }
        #endregion
    }
}
