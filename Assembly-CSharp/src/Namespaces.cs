// Namespaces that files import though nothing is used from them yet.

namespace Engine.Properties
{
}

namespace Engine.Events
{
}

namespace DebugMenuUtils
{
}
