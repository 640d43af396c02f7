// Stand-in for the Xamvvm library (Xamvvm.Forms): the page factory, view model base, command
// and logging members that the app calls, written from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamvvm
{
    public interface IBasePage<TViewModel> where TViewModel : class, INotifyPropertyChanged
    {
    }

    public interface IBaseLogger
    {
        void LogDebug(object sender, string message);
        void LogInfo(object sender, string message);
        void LogError(object sender, Exception ex = null, string message = null);
    }

    public static class XamvvmCore
    {
        public static IBaseLogger Logger { get; set; }

        internal static XamvvmFormsFactory CurrentFactory { get; private set; }

        public static void SetCurrentFactory(XamvvmFormsFactory factory)
        {
            CurrentFactory = factory;
        }
    }

    /// <summary>
    /// Pairs view models with pages: each page type of the application's assembly that implements
    /// IBasePage&lt;TViewModel&gt; serves TViewModel, unless RegisterPage names another.
    /// </summary>
    public class XamvvmFormsFactory
    {
        private readonly Dictionary<Type, Func<object>> _viewModelCreators = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, Func<Page>> _pageCreators = new Dictionary<Type, Func<Page>>();
        private readonly ConcurrentDictionary<(Type, string), Page> _pageCache = new ConcurrentDictionary<(Type, string), Page>();
        private readonly ConditionalWeakTable<object, Page> _pagesOfViewModels = new ConditionalWeakTable<object, Page>();

        public XamvvmFormsFactory(Application application)
        {
            foreach (var pageType in application.GetType().Assembly.GetTypes().Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract))
            {
                foreach (var basePage in pageType.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IBasePage<>)))
                {
                    var viewModelType = basePage.GetGenericArguments()[0];
                    this._pageCreators[viewModelType] = this._pageCreators.ContainsKey(viewModelType)
                        ? () => throw new InvalidOperationException($"{viewModelType.Name} has more than one page; register one with RegisterPage")
                        : () => (Page)Activator.CreateInstance(pageType);
                }
            }
        }

        public void RegisterPage<TViewModel, TPage>(Func<TViewModel> createViewModel, Func<TPage> createPage)
            where TViewModel : class, INotifyPropertyChanged
            where TPage : Page, IBasePage<TViewModel>
        {
            this._viewModelCreators[typeof(TViewModel)] = createViewModel;
            this._pageCreators[typeof(TViewModel)] = createPage;
        }

        internal Page CreatePage(Type viewModelType, object viewModel)
        {
            if (!this._pageCreators.TryGetValue(viewModelType, out var createPage))
                throw new InvalidOperationException($"No page serves {viewModelType.Name}");
            var page = createPage();
            this.Bind(page, viewModel ?? this.CreateViewModel(viewModelType));
            return page;
        }

        internal Page GetCachedPage(Type viewModelType, object viewModel, string cacheKey)
        {
            var page = this._pageCache.GetOrAdd((viewModelType, cacheKey), _ => this.CreatePage(viewModelType, viewModel));
            this.Bind(page, viewModel ?? page.BindingContext);
            return page;
        }

        internal Page GetPageOf(object viewModel)
        {
            return this._pagesOfViewModels.TryGetValue(viewModel, out var page) ? page : null;
        }

        private object CreateViewModel(Type viewModelType)
        {
            return this._viewModelCreators.TryGetValue(viewModelType, out var create) ? create() : Activator.CreateInstance(viewModelType);
        }

        private void Bind(Page page, object viewModel)
        {
            page.BindingContext = viewModel;
            this._pagesOfViewModels.AddOrUpdate(viewModel, page);
        }
    }

    public static class XamvvmExtensions
    {
        private static XamvvmFormsFactory Factory => XamvvmCore.CurrentFactory
            ?? throw new InvalidOperationException("XamvvmCore.SetCurrentFactory was not called");

        public static IBasePage<TViewModel> GetPageFromCache<TViewModel>(this object sender, TViewModel viewModel = null, string cacheKey = null)
            where TViewModel : class, INotifyPropertyChanged
        {
            return (IBasePage<TViewModel>)Factory.GetCachedPage(typeof(TViewModel), viewModel, cacheKey);
        }

        public static IBasePage<TViewModel> GetPageAsNewInstance<TViewModel>(this object sender, TViewModel viewModel = null)
            where TViewModel : class, INotifyPropertyChanged
        {
            return (IBasePage<TViewModel>)Factory.CreatePage(typeof(TViewModel), viewModel);
        }

        public static IBasePage<TViewModel> GetCurrentPage<TViewModel>(this TViewModel viewModel)
            where TViewModel : class, INotifyPropertyChanged
        {
            return (IBasePage<TViewModel>)Factory.GetPageOf(viewModel);
        }

        public static Task PushPageAsync<TViewModel>(this TViewModel viewModel, Page page, bool animated = true)
            where TViewModel : class, INotifyPropertyChanged
        {
            return Factory.GetPageOf(viewModel).Navigation.PushAsync(page, animated);
        }

        /// <summary>
        /// With no Logger set, these three logging calls do nothing.
        /// </summary>
        public static void LogDebug(this object sender, string message) => XamvvmCore.Logger?.LogDebug(sender, message);

        public static void LogInfo(this object sender, string message) => XamvvmCore.Logger?.LogInfo(sender, message);

        public static void LogError(this object sender, Exception ex = null, string message = null) => XamvvmCore.Logger?.LogError(sender, ex, message);
    }

    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }

    /// <summary>
    /// Xamvvm's BaseCommand can take a condition for CanExecute, but here CanExecute is always true
    /// and CanExecuteChanged keeps no handlers, so a control bound to one of these commands is
    /// never disabled by it.
    /// </summary>
    public class BaseCommand : ICommand
    {
        private readonly Func<object, Task> _execute;

        private BaseCommand(Func<object, Task> execute)
        {
            this._execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public static BaseCommand FromTask(Func<object, Task> execute) => new BaseCommand(execute);

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter)
        {
            await this._execute(parameter);
        }
    }
}
