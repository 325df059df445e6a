// Stand-in for the namespace Prism.Mvvm of the Prism.Core package, which the package registry
// here does not serve. The model files name it in a using line and use nothing from it, so an
// empty namespace is all it takes. It is compiled into the library by src/HYDRO.Core.csproj.
namespace Prism.Mvvm
{
}
