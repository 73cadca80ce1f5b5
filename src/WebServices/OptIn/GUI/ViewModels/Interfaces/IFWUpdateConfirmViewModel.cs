/*
 * Declares an empty interface with no members, usable only as a type.
 */
namespace IXVEVO.WebServices.OptIn.GUI.ViewModels.Interfaces
{
    public interface IFWUpdateConfirmViewModel
    {
    }
}
