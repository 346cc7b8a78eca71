using System;
using System.Reflection;
using PaintDotNet;

namespace RotateTextjaSUIEffect
{
    // This defines our plugin's credits
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
		public string Author
		{
			get
			{
				return "tallaria";
			}
		}

		public string Copyright
		{
			get
			{
				// Indexing [0] requires the assembly to carry an AssemblyCopyrightAttribute;
				// without one the array is empty and the getter throws, and DisplayName below has
				// the same need for AssemblyProductAttribute.
				return ((AssemblyCopyrightAttribute)(this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)(this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
			}
		}

		public Version Version
		{
			get
			{
                return this.GetType().Assembly.GetName().Version;
			}
		}

		public Uri WebsiteUri
		{
			get
			{
				return new Uri("http://plugins.example/");
			}
		}
	}
}
