namespace MultiThresholdjaEffect  
{
    using System.Reflection;

    using PaintDotNet;

    public class PluginSupportInfo : IPluginSupportInfo
    {
        #region Public methods

        public string Author
        {
            get { return "tallaria"; }
        }

        public string Copyright
        {
            get
            {
                // Index 0 requires the assembly to carry this attribute. With none, the returned
                // array is empty and the access throws, and the same holds for the product
                // attribute below.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(
                        typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(
                        typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public System.Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public System.Uri WebsiteUri
        {
            get
            {
                return new System.Uri("http://paintnet.example/");
            }
        }
        #endregion
    }
}
