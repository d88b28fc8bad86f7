/*
 * Defines a void callback type whose only argument is a ComPortControl instance.
 */
namespace Lormerio.CprManager
{
    public delegate void ShiftLeftMouse(ComPortControl cpc);
}
