/*
 * An empty ReactiveUI view model that adds nothing to ReactiveObject.
 */
using ReactiveUI;

namespace ZenveRel.ViewModels
{
    public class MainWindowViewModel : ReactiveObject
    {
    }
}
