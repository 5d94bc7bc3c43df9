namespace DevExpress.UserSkins {
    public class RALSAVELSkin {
        /// <summary>
        /// Each read builds a new two-element array, so a caller's edits to it don't carry over.
        /// </summary>
        public string[] SkinInfo1 {
            get { return new string[] { "RALSAVEL-Skin", "ralsavel-skin." }; }
        }
        /// <summary>
        /// Same two-element shape as SkinInfo1, returned fresh each read.
        /// </summary>
        public string[] SkinInfo2 {
            get { return new string[] { "RALSAVEL-Skin-v2", "ralsavel-skin-v2." }; }
        }
    }
}
