namespace Lormerio.Common
{
    /// <summary>
    /// Event handler for Lormerio resource change events. A resource change event is generally
    /// raised when the current thread locale is changed.
    /// </summary>
    public delegate void EvletixResourceParmChange();
}
