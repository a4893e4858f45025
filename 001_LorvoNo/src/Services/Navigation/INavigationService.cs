/*
 * Navigation by named action: addActionHandler maps an action to view-model and view types, which
 * ProcessAction then presents.
 */
using System;
using System.Threading.Tasks;

namespace LorvoNo.Services.Navigation
{
    public interface INavigationService
    {
        Task addActionHandler(string action, Type ViewModelType, Type ViewType);
        Task ProcessAction(string action);
        Task ProcessAction(string action, object parameter);
        Task PopPage();
        Task PopModal();
    }
}
