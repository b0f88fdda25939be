#pragma warning disable 1591

namespace SOLNERIO {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "11.1.0.13")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Gendarme.Rules.Smells", "AvoidUnusedInternalTypesRule", Justification="This is generated code.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Gendarme.Rules.Smells", "AvoidLackOfCohesionOfMethodsRule", Justification="This is generated code.")]
    public partial class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
    }
}
namespace _Microsoft.Android.Resource.Designer {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "11.1.0.13")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Gendarme.Rules.Smells", "AvoidUnusedInternalTypesRule", Justification="This is generated code.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Gendarme.Rules.Smells", "AvoidLackOfCohesionOfMethodsRule", Justification="This is generated code.")]
    public class ResourceConstant {
    }
}
#pragma warning restore 1591
