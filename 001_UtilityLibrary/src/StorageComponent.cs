/*
 * Lets a player pick a storage device through the system guide, then opens a container named
 * ContainerName on it and hands out FileStreams inside that container. ShowStorageDeviceSelector
 * saves the name and calls Open. Begin first releases any earlier container and device, then
 * starts the selector. Show ends the selector, keeps the device and opens the container if the
 * device is connected. If no container is open, OpenFile returns null, and exceptions from
 * selecting, opening or file access are caught, so callers must check for null.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace UtilityLibrary
{
	public class StorageComponent : GuideComponent
    {
        /// <summary>
        /// Null until a selection finishes; DisposeStorage sets it back to null.
        /// </summary>
        private StorageDevice storageDevice = null;                 //!< ドライブ
        private StorageContainer storageContainer = null;           //!< コンテナ
        public string ContainerName { get; set; }

        /// <summary>
        /// ドライブが接続されているかどうか
        /// </summary>
        /// <returns>接続されていたらtrue</returns>
        public bool IsConnected
        {
            get
            {
                // With no device chosen, this reports not connected instead of throwing.
                if (storageDevice == null)
                {
                    return false;
                }
                return storageDevice.IsConnected;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">ゲーム</param>
        public StorageComponent(Game game)
            : base(game)
        {
        }
        /// <summary>
        /// 保存用ドライブの選択
        /// </summary>
        /// <param name="playerIndex">数字を指定すれば、そのプレイヤー、-1を指定するなら、プレイヤーに関係しない共通</param>
        /// <param name="containerName">コンテナ名（ゲーム名を指定する）</param>
        public void ShowStorageDeviceSelector(int playerIndex, string containerName)
        {
            // Only stored here; it is used later in Show when the container is opened.
            ContainerName = containerName;
            Open(playerIndex);
        }
        /// <summary>
        /// 保存用ドライブの選択（プレイヤーに関係しない共通）
        /// </summary>
        /// <param name="containerName">コンテナ名（ゲーム名を指定する）</param>
        public void ShowStorageDeviceSelector(string containerName)
        {
            ShowStorageDeviceSelector(-1, containerName);
        }

        /// <summary>
        /// ガイドの開始
        /// </summary>
        protected override void Begin()
        {
            // The previous container is released before a new selection begins, so the old one is
            // not left open while another device is chosen.
            DisposeStorage();
            if (PlayerIndex == -1)
            {
                AsyncResult = Guide.BeginShowStorageDeviceSelector(null, null);
            }
            else
            {
                AsyncResult = Guide.BeginShowStorageDeviceSelector((PlayerIndex)PlayerIndex, null, null);
            }
        }
        /// <summary>
        /// ガイドを表示
        /// </summary>
        protected override void Show()
        {
            // Cleared first, so that if anything below throws, no container is left and OpenFile
            // returns null.
            storageContainer = null;
            try
            {
                storageDevice = Guide.EndShowStorageDeviceSelector(AsyncResult);
                AsyncResult = null;
                // A disconnected or missing device leaves storageContainer null.
                if (IsConnected)
                {
                    storageContainer = storageDevice.OpenContainer(ContainerName);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 保存用コンテナの破棄
        /// </summary>
        public void DisposeStorage()
        {
            if (storageContainer != null)
            {
                // Dispose is called only if the container is not already disposed.
                if (!storageContainer.IsDisposed)
                {
                    storageContainer.Dispose();
                }
                storageContainer = null;
            }
            if (storageDevice != null)
            {
                storageDevice = null;
            }
        }
        /// <summary>
        /// フルパスを作成する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>フルパス</returns>
        private string CreateFullPath(string fileName)
        {
            // Needs a non-null storageContainer; OpenFile, its only caller here, checks this
            // first.
            return Path.Combine(storageContainer.Path, fileName);
        }
        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="read">読み込みならtrue、書き込みならfalse</param>
        /// <returns>FileStream</returns>
        public FileStream OpenFile(string fileName, bool read)
        {
            try
            {
                // With no selection or a failed open, null is returned instead of a stream.
                if (storageContainer == null)
                {
                    return null;
                }
                FileMode mode;
                if (read)
                {
                    // OpenOrCreate means reading a missing file creates an empty one and returns a
                    // stream over it, rather than failing.
                    mode = FileMode.OpenOrCreate;
                }
                else
                {
                    // Create truncates an existing file, so a write replaces its contents.
                    mode = FileMode.Create;
                }
                return File.Open(CreateFullPath(fileName), mode);
            }
            catch (Exception)
            {
                // Any file error gives the same null as having no container, so callers cannot
                // tell the two cases apart.
                return null;
            }
        }
    }
}
