// Stand-in for three outside packages (TextMesh Pro, a menu toolkit and a state-pattern library).
// src/ imports their namespaces and uses no member of them. It is compiled into the game's own
// assembly, since a namespace with no types does not reach other assemblies.
namespace TMPro { }
namespace UTomate.Essentials.Menu { }
namespace StatePattern { }
