// Stand-in for MahApps.Metro: maps the library's XAML namespace to its controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
