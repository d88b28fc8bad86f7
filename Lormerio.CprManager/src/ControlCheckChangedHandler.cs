/*
 * Defines a void callback type whose only argument is a boolean checked flag.
 */
namespace Lormerio.CprManager
{
   public delegate void ControlCheckChangedHandler(bool isChecked);
}
