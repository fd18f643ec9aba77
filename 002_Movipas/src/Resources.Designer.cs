namespace Movipas
{
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが
    // ResGen または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Movipas.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup
        ///   に対する現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;Shift-JIS&quot;?&gt;
        ///&lt;Scene SceneName=&quot;&quot; PauseName=&quot;&quot; Version=&quot;1.2&quot;&gt;
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFooter
        {
            get
            {
                return ResourceManager.GetString("FileFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;Shift-JIS&quot;?&gt;
        ///&lt;Scene&gt;
        ///  &lt;SceneIndex&gt;23&lt;/SceneIndex&gt;
        ///  &lt;SceneData&gt;
        ///    &lt;Commands&gt;
        ///      &lt;CommandType Index=&quot;5&quot; /&gt;
        ///    &lt;/Commands&gt;
        ///    &lt;CommandIndex&gt;1&lt;/CommandIndex&gt;
        ///    &lt;Pause Type=&quot;Normal&quot; Condition=&quot;Scene\Manual&quot; /&gt;
        ///  &lt;/SceneData&gt;
        ///&lt;/Scene&gt; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileHeader
        {
            get
            {
                return ResourceManager.GetString("FileHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   ScriptUpdate.xml に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileName
        {
            get
            {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Logo に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Logo
        {
            get
            {
                return ResourceManager.GetString("Logo", resourceCulture);
            }
        }

        /// <summary>
        ///   Title に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TitleName
        {
            get
            {
                return ResourceManager.GetString("TitleName", resourceCulture);
            }
        }
    }
}
