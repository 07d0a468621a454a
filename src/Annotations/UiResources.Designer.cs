namespace Annotations
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class UiResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal UiResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("A.Language_Forms", typeof(UiResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap ICO_BUTTON_CANCEL {
            get {
                object obj = ResourceManager.GetObject("ICO_BUTTON_CANCEL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ICO_BUTTON_HELP {
            get {
                object obj = ResourceManager.GetObject("ICO_BUTTON_HELP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ICO_BUTTON_OK {
            get {
                object obj = ResourceManager.GetObject("ICO_BUTTON_OK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ICO_KO {
            get {
                object obj = ResourceManager.GetObject("ICO_KO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ICO_OK {
            get {
                object obj = ResourceManager.GetObject("ICO_OK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RingBy3Profile_OnProfileChange_Error_changing_profile {
            get {
                return ResourceManager.GetString("RingBy3Profile_OnProfileChange_Error_changing_profile", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap TagIDGemInfo {
            get {
                object obj = ResourceManager.GetObject("TagIDGemInfo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_CANCEL {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_CANCEL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TOOLTIP_CANCEL_OVER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_CANCEL_OVER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D_CENTER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D_CENTER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D_CENTER_OVER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D_CENTER_OVER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D_FLIP {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D_FLIP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D_FLIP_OVER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D_FLIP_OVER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D_UPDOWN {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D_UPDOWN", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_GUMBALL1D_UPDOWN_OVER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_GUMBALL1D_UPDOWN_OVER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_MENYS {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_MENYS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_MENYS_OVER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_MENYS_OVER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_MES {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_MES", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TOOLTIP_MES_OVER {
            get {
                object obj = ResourceManager.GetObject("TOOLTIP_MES_OVER", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
