/*
 * Declares an empty internal class in the Cassia namespace, with no members, state or behavior.
 */
namespace Cassia
{
    internal class NamespaceDoc
    {
    }
}
