namespace Fenmedor.Com.MailStaff.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenmedor.Com.MailStaff.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap SendFolder {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("SendFolder", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap tempFolder {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("tempFolder", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap AttachmentHS {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("AttachmentHS", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_head {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_head", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_none {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_none", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_red {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_red", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_brue {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_brue", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_green {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_green", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_yellow {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_yellow", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_orange {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_orange", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_perple {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_perple", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_black {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_black", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon icon_MFLAG_glay {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("icon_MFLAG_glay", resourceCulture)));
            }
        }
    }
}
