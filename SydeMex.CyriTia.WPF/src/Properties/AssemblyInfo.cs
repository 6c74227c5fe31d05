using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SydeMex.CyriTia.WPF.Desktop")]
[assembly: InternalsVisibleTo("SydeMex.CyriTia.WPF.Grid")]
[assembly: InternalsVisibleTo("SydeMex.CyriTia.WPF.Chart")]
[assembly: InternalsVisibleTo("SydeMex.CyriTia.WPF.MSAS")]
[assembly: InternalsVisibleTo("Tests")]

[assembly: System.Windows.ThemeInfo(System.Windows.ResourceDictionaryLocation.None, System.Windows.ResourceDictionaryLocation.SourceAssembly)]
