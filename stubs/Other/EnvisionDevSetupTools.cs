// Stand-in for the EnvisionDevSetupTools namespace: a script imports it but uses none of its
// members, so it only has to exist.
namespace EnvisionDevSetupTools
{
    internal static class Placeholder
    {
    }
}
