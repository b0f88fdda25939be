// Stand-in for MAUI's XAML attributes and error type (Microsoft.Maui.Controls.Xaml).
namespace Microsoft.Maui.Controls.Xaml;

/// <summary>
/// MAUI puts CallerFilePath on this parameter; without it, FilePath stays empty unless given.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class XamlFilePathAttribute(string filePath = "") : Attribute
{
    public string FilePath { get; } = filePath;
}

[Flags]
public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
public sealed class XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) : Attribute
{
    public XamlCompilationOptions XamlCompilationOptions { get; set; } = xamlCompilationOptions;
}

public class XamlParseException(string message, Exception innerException = null) : Exception(message, innerException);
