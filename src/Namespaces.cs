// Namespaces that the game's files import but take no type from; each needs one type to exist.

namespace Analytic
{
    /// <summary>
    /// Static and without members, it offers nothing to call and cannot be instantiated; it only
    /// gives Analytic a declared type.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace BE
{
    internal static class NamespaceMarker
    {
    }
}

namespace Stats
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Main.MergingBoosterSystem
{
    /// <summary>
    /// A dotted name like this one also declares the enclosing namespaces Common and Common.Main.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Module.RatingModule
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Scripts.TutorialParts
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Lifetime
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.MVC.Popup
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.MVP.View
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Serializable.FSM
{
    /// <summary>
    /// The name NamespaceMarker is reused in every block without a clash, because each class is
    /// named fully by its own namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Common.Model.Module
{
    internal static class NamespaceMarker
    {
    }
}

namespace Economy
{
    internal static class NamespaceMarker
    {
    }
}

namespace Security
{
    /// <summary>
    /// Like the other markers, this one holds no code, so Security offers nothing to call through
    /// it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace GameUI
{
    internal static class NamespaceMarker
    {
    }
}

namespace Stores
{
    internal static class NamespaceMarker
    {
    }
}

namespace Event.Chest
{
    internal static class NamespaceMarker
    {
    }
}

namespace Event.CompleteLevel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Event.MinigamePopUp
{
    internal static class NamespaceMarker
    {
    }
}

namespace Event.MarkerEvent
{
    internal static class NamespaceMarker
    {
    }
}

namespace Event.MinigameGTutorial
{
    internal static class NamespaceMarker
    {
    }
}

namespace Event.PlayerData
{
    internal static class NamespaceMarker
    {
    }
}

namespace Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace Events.Activities
{
    /// <summary>
    /// Being internal, these markers are hidden outside their assembly, and being static they hold
    /// no state.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
