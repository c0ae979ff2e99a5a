// Stand-in for Fluent.Ribbon: maps the library's XAML namespace to its controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]
