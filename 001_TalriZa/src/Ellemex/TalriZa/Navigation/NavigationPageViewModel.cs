/*
 * Hosts a wizard-style sequence of steps: it keeps an ordered collection of INavigationStep
 * entries, shows the selected step's page through a WPF NavigationService, and calls the step view
 * models' INavigationStepController hooks (Preprocessor, LoadData, SaveData, Close) around each
 * move. Every move goes through NavigateTo: the host controller's Leave must approve leaving the
 * current step, SelectedIndex then moves, the page is created by reflection when needed, and the
 * page is shown and its data loaded. Step view models report back through PropertyChanged, which
 * this class subscribes to per step and uses to sync titles and tooltips, refresh commands and
 * remove steps that ask to be destroyed. OnPageLoaded hands the steps to the host controller and
 * shows the first enabled step. Finish saves every step in order and Cancel skips saving; both
 * then try to close each step before raising DestroyMyself.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Input;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.ViewModels;
using Ellemex.TalriZa.Threads;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Navigation;
namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// Implements the same INavigationBarController and INavigationStepController interfaces it
    /// looks for on step view models, so the members in those regions are what a host of this
    /// object would call.
    /// </summary>
    public class NavigationPageViewModel : ViewModelBase, INavigationBarController, INavigationService, INavigationStepController
    {
        /// <summary>
        /// Backing field for ToolTipString; writing it directly bypasses the PropertyChanged
        /// notification that the private setter raises.
        /// </summary>
        public string _toolTipString;
        /// <summary>
        /// The owner's dispatcher is later used to marshal NavigateToProc onto its thread;
        /// assigning NavigationService goes through the setter so the navigation events get
        /// subscribed.
        /// </summary>
        public NavigationPageViewModel(DispatcherObject owner, NavigationService navigationService)
        {
            _dispatcherObject = owner;
            NavigationService = navigationService;
        }

        #region INavigationBarController

        public string Title
        {
            get
            {
                // Always null, so a host's Title handler, which ignores empty titles, never copies
                // a title from this object.
                return null;
            }
        }

        public string ToolTipString
        {
            get
            {
                return _toolTipString;
            }
            private set
            {
                _toolTipString = value;
                OnPropertyChanged("ToolTipString");
            }

        }

        public bool IsValidData
        {
            get
            {
                // Always true, so a host's OnFinish never stops on this object for invalid data.
                return true;
            }
        }

        #endregion

        #region INavigationService

        /// <summary>
        /// -1 means no step is selected; CurrentStep, the Back and Forward searches and
        /// NavigateTo's Leave call all treat out-of-range values as no current step.
        /// </summary>
        private int _selectedIndex = -1;
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Skips the notification when the value is unchanged, so bindings only refresh on
                // a real move.
                if (_selectedIndex == value) return;

                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        public string NavigationTitle { get; set; }

        public NavigationService NavigationService
        {
            get
            {
                return _navigationService;
            }

            set
            {
                // Handlers are detached from the old service before switching; without this the
                // old service would keep calling into this object. Removing with a fresh delegate
                // works because delegates compare equal by target and method.
                if (_navigationService != null)
                {
                    _navigationService.LoadCompleted -= new LoadCompletedEventHandler(OnLoadCompleted);
                    _navigationService.Navigated -= new NavigatedEventHandler(OnNavigated);
                    _navigationService.Navigating -= new NavigatingCancelEventHandler(OnNavigating);
                    _navigationService.NavigationFailed -= new NavigationFailedEventHandler(OnNavigationFailed);
                    _navigationService.NavigationProgress -= new NavigationProgressEventHandler(OnNavigationProgress);
                    _navigationService.NavigationStopped -= new NavigationStoppedEventHandler(OnNavigationStopped);
                }

                _navigationService = value;

                // A null value leaves the view model with no service, and NavigateTo then returns
                // false without moving.
                if (_navigationService != null)
                {
                    _navigationService.LoadCompleted += new LoadCompletedEventHandler(OnLoadCompleted);
                    _navigationService.Navigated += new NavigatedEventHandler(OnNavigated);
                    _navigationService.Navigating += new NavigatingCancelEventHandler(OnNavigating);
                    _navigationService.NavigationFailed += new NavigationFailedEventHandler(OnNavigationFailed);
                    _navigationService.NavigationProgress += new NavigationProgressEventHandler(OnNavigationProgress);
                    _navigationService.NavigationStopped += new NavigationStoppedEventHandler(OnNavigationStopped);
                }
            }
        }

        NavigationService _navigationService;

        #endregion

        #region IHostNavigation

        bool _hasNavigationBar = false;
        public bool HasNavigationBar
        {
            get
            {
                return _hasNavigationBar;
            }
            set
            {
                _hasNavigationBar = value;
                OnPropertyChanged("HasNavigationBar");
            }
        }

        ObservableCollection<INavigationStep> _navigationSteps = null;
        public ObservableCollection<INavigationStep> NavigationSteps
        {
            get
            {
                // Created on first read, so the getter never returns null; even after Close
                // assigns null, the next read yields a new empty collection.
                if (_navigationSteps == null)
                {
                    _navigationSteps = new ObservableCollection<INavigationStep>();
                }
                return _navigationSteps;
            }
            set
            {
                _navigationSteps = value;

                // Pushes the new collection to the host controller so its view of the steps
                // follows replacements; RemoveSteps and OnPageLoaded push it the same way.
                if (NavigationHostController != null)
                {
                    NavigationHostController.Steps = _navigationSteps;
                }
                OnPropertyChanged("NavigationSteps");
            }
        }

        public INavigationStep CurrentStep
        {
            get
            {
                // Returns null when nothing is selected or the index lies outside the list, e.g.
                // SelectedIndex 3 with only 3 steps.
                if (SelectedIndex >= 0 && SelectedIndex < NavigationSteps.Count)
                {
                    return NavigationSteps.ElementAt(this.SelectedIndex);
                }

                return null;
            }
        }

        /// <summary>
        /// The step that was shown when the last NavigateTo call began, or null when there was
        /// none; CanNavigate asks the host controller about moves from this step.
        /// </summary>
        public INavigationStep PreviousStep { get; private set; }

        INavigationHostController _navigationHostController = null;
        public INavigationHostController NavigationHostController
        {
            get
            {
                // Created on first read as a NavigationHostBase, so after Close sets it to null
                // the next read gets a fresh default host rather than null.
                if (_navigationHostController == null)
                {
                    _navigationHostController = new NavigationHostBase();
                }

                return _navigationHostController;
            }
            set
            {
                _navigationHostController = value;
            }
        }

        #endregion

        #region BaseControl

        DelegateCommand<object> _navigateCommand = null;
        public ICommand NavigateCommand
        {
            get
            {
                if (_navigateCommand == null)
                {
                    // Its CanExecute is CanNavigate, and the IsValidData branch of the
                    // property-changed handler raises CanExecuteChanged on this cached instance.
                    _navigateCommand = new DelegateCommand<object>(OnNavigateTo, CanNavigate);
                }

                return _navigateCommand;
            }
        }

        ICommand _goBackCommand = null;
        public ICommand GoBackCommand
        {
            get
            {
                if (_goBackCommand == null)
                {
                    _goBackCommand = new DelegateCommand(OnGoBack, CanGoBack);
                }

                return _goBackCommand;
            }
        }

        ICommand _goForwardCommand = null;
        public ICommand GoForwardCommand
        {
            get
            {
                if (_goForwardCommand == null)
                {
                    _goForwardCommand = new DelegateCommand(OnGoForward, CanGoForward);
                }

                return _goForwardCommand;
            }
        }

        /// <summary>
        /// Matches on both SourceUri and SourceId and returns the index of the first match, or -1;
        /// this pair is how OnNavigateTo decides whether a step is already in the list.
        /// </summary>
        public int FindStep(string sourceUri, long sourceId)
        {
            int position = -1;

            if (NavigationSteps != null)
            {
                ObservableCollection<INavigationStep> resultSteps =
                    new ObservableCollection<INavigationStep>(NavigationSteps.Where(item => item.SourceUri == sourceUri && item.SourceId == sourceId));
                if (resultSteps != null && resultSteps.Count > 0)
                {
                    position = NavigationSteps.IndexOf(resultSteps[0]);
                }
            }
            return position;
        }

        /// <summary>
        /// Closes and then removes count steps starting at index; a negative count means every step
        /// from index to the end. Example with 5 steps, RemoveSteps(3, -1): count becomes 5, the
        /// steps at 3 and 4 are removed (the second having shifted to 3), then the loop stops
        /// because index 3 is no longer below Count. An index past the end removes nothing.
        /// </summary>
        public void RemoveSteps(int index, int count)
        {
            if (index < 0 || NavigationSteps == null)
            {
                return;
            }

            if (count < 0)
            {
                count = NavigationSteps.Count;
            }

            while (count > 0 && index < NavigationSteps.Count)
            {
                INavigationStep step = NavigationSteps.ElementAt(index);

                // Each step is removed whatever CloseStep returns, and the cast requires every
                // entry to be a NavigationStep.
                CloseStep((NavigationStep)step);
                NavigationSteps.RemoveAt(index);
                count--;
            }

            // The host controller is given the shortened list. SelectedIndex is not adjusted here,
            // so callers that remove the shown step or one before it must set the selection
            // themselves.
            if (NavigationHostController != null)
            {
                NavigationHostController.Steps = _navigationSteps;
            }
        }

        #endregion

        #region INavigationStepController

        /// <summary>
        /// Preprocessor, LoadData, SaveData and LeaveTo do nothing and report OK, so a host of this
        /// object never stops on them.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Tears this object down as a step: it clears the selection, stops and disposes any order
        /// factory that NavigateTo2 created, closes every child step ignoring their results,
        /// empties the list and drops the host controller. It returns OK even when a child refuses
        /// to close.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            PreviousStep = null;
            SelectedIndex = -1;

            if (_orderProcessingFactory != null)
            {
                // Stopped, disposed and forgotten, so a later NavigateTo2 builds and starts a new
                // factory.
                _orderProcessingFactory.StopOrderProcessing();

                IDisposable disposable = _orderProcessingFactory as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                _orderProcessingFactory = null;
            }

            if (NavigationSteps != null)
            {
                foreach (INavigationStep step in NavigationSteps)
                {
                    CloseStep((NavigationStep)step);

                }
                NavigationSteps.Clear();
                // Assigning null through the setter also hands null to the current host
                // controller's Steps and raises NavigationSteps, before the host controller itself
                // is dropped below.
                NavigationSteps = null;
            }

            NavigationHostController = null;

            return ResultCode.OK;
        }

        #endregion

        #region HostNavigationEvents

        bool _isLoading = false;
        /// <summary>
        /// True from the start of a navigation until the NavigationService reports LoadCompleted or
        /// NavigateTo ends in an exception; NavigateTo2 also sets it when it queues an order.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            private set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ICommand PageLoaded
        {
            get
            {
                // A new command is built on every read, unlike FinishCommand, which is cached so
                // its CanExecuteChanged can be raised.
                return new DelegateCommand(OnPageLoaded, CanExcute);
            }
        }

        DelegateCommand _finishCommand = null;
        public ICommand FinishCommand
        {
            get
            {
                if (_finishCommand == null)
                {
                    _finishCommand = new DelegateCommand(OnFinish, CanFinish);
                }
                return _finishCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(OnCancel, CanExcute);
            }
        }

        public ObservableCollection<INavigationBarItem> NavigationBarItems
        {
            get
            {
                // Built fresh on each read from the current steps; every step must implement
                // INavigationBarItem or the cast throws InvalidCastException.
                ObservableCollection<INavigationBarItem> itemList = new ObservableCollection<INavigationBarItem>();
                if (NavigationSteps != null)
                {
                    foreach (INavigationStep step in NavigationSteps)
                    {
                        itemList.Add((INavigationBarItem)step);
                    }
                }

                return itemList;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Used only to find the thread that NavigateToProc must run on.
        /// </summary>
        private readonly DispatcherObject _dispatcherObject = null;
        /// <summary>
        /// Created lazily by NavigateTo2 and torn down by Close(INavigationStep).
        /// </summary>
        private IOrderProcessingFactory _orderProcessingFactory = null;

        /// <summary>
        /// Moves to the step at the given index and returns whether the page was shown and its data
        /// loaded. It returns false without changing anything when there is no service, the index
        /// is out of range, or the host controller's Leave refuses to let the current step go. Once
        /// Leave agrees, SelectedIndex changes before the page is built, so a later failure leaves
        /// the new index selected.
        /// </summary>
        private bool NavigateTo(int indexOfNavigationSteps)
        {
            if (NavigationService == null || NavigationSteps == null)
                return false;

            if (indexOfNavigationSteps < 0 || indexOfNavigationSteps >= NavigationSteps.Count)
                return false;

            NavigationStep stepTo = (NavigationStep)NavigationSteps[indexOfNavigationSteps];
            if (stepTo == null)
                return false;

            // Cleared first so that, when no step was selected, LoadData receives null as the step
            // navigated from.
            PreviousStep = null;

            // Call Leave of <INavigationHostController>, not <INavigationStepController> of the page located at the previous step.
            INavigationStepController isc;
            ResultCode ret;
            if (SelectedIndex >= 0 && SelectedIndex < NavigationSteps.Count)
            {
                PreviousStep = (NavigationStep)NavigationSteps[SelectedIndex];
                if (PreviousStep == null)
                    throw new ArgumentNullException();

                if (NavigationHostController != null)
                {
                    ret = NavigationHostController.Leave(PreviousStep);
                    if (ret != ResultCode.OK)
                        return false;
                }
            }

            SelectedIndex = indexOfNavigationSteps;

            bool ok = false;

            // Set before the work starts; OnLoadCompleted clears it when the service finishes
            // loading the page.
            IsLoading = true;

            try
            {
                if (NavigationService == null || stepTo == null)
                {
                    throw new ArgumentNullException();
                }

                bool firstLoad = false;

                // The page is created once per step from the type name in SourceUri and kept in
                // SourceElement, and later visits reuse it. A type that isn't a FrameworkElement
                // gives null here and ends in ArgumentNullException.
                if (stepTo.SourceElement == null && !string.IsNullOrEmpty(stepTo.SourceUri))
                {
                    stepTo.SourceElement = CreateReflectionInstance(stepTo.SourceUri) as FrameworkElement;

                    if (stepTo.SourceElement == null)
                    {
                        throw new ArgumentNullException();
                    }

                    // firstLoad tells LoadData that the page is new or the step was just
                    // initialized, so it can do first-time setup.
                    firstLoad = true;
                }

                // IsInitialized guards the one-time setup: the subscription and Preprocessor run
                // once until CloseStep resets the flag. Steps already marked by OnPageLoaded skip
                // this block.
                if (!stepTo.IsInitialized)
                {
                    // if viewmodel implements <INotifyPropertyChanged> and <PropertyChangedEventHandler> then register <NavigationSourceObjects_PropertyChangedEventHandler>;

                    INotifyPropertyChanged notifyPropertyChanged = stepTo.ViewModel as INotifyPropertyChanged;
                    if (notifyPropertyChanged != null)
                    {
                        notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(NavigationSourceObjects_PropertyChangedEventHandler);
                    }

                    // if viewModel implements <INavigationStepController> then do Preprocessor;

                    isc = stepTo.ViewModel as INavigationStepController;
                    if (isc != null)
                    {
                        isc.Preprocessor(stepTo);
                    }

                    stepTo.IsInitialized = true;

                    firstLoad = true;
                }
                // Showing the page.
                ok = stepTo.SourceElement != null ? NavigationService.Navigate(stepTo.SourceElement) : true;

                // Loading data for showing the page.
                if (ok)
                {
                    // LoadData runs only after the page was shown, and a step with no page counts
                    // as shown. It receives PreviousStep so the new step can see which step was
                    // left.
                    isc = stepTo.ViewModel as INavigationStepController;
                    if (isc != null)
                    {
                        ok = isc.LoadData(firstLoad, stepTo, PreviousStep) == ResultCode.OK;
                    }
                }
            }
            catch (Exception e)
            {
                // Clears the busy flag so a failed move doesn't leave the view loading, then
                // rethrows the exception to the caller.
                IsLoading = false;
                throw e;
            }
            return ok;
        }

        /// <summary>
        /// Queues a navigation instead of running it. The factory is created and started on first
        /// use, CancelAllOrders is called before each booking, and one order is booked whose single
        /// item calls NavigateToProc with the index, with the index as text for the order's first
        /// argument. Returns true as soon as the order is booked, not when the page is shown.
        /// </summary>
        bool NavigateTo2(int indexOfNavigationSteps)
        {
            if (_orderProcessingFactory == null)
            {
                _orderProcessingFactory = new OrderProcessingFactory(1, 1);
                _orderProcessingFactory.StartOrderProcessing();
            }

            _orderProcessingFactory.CancelAllOrders(null);

            PipelineOrder order = new PipelineOrder(indexOfNavigationSteps.ToString(), (string)null);

            order.OrderItems = new System.Collections.ObjectModel.Collection<IOrderItem>();
            order.OrderItems.Add(new TalriZa.Threads.OrderItem(new Func<int, TalriZaResult>(NavigateToProc), new object[] { indexOfNavigationSteps }));

            _orderProcessingFactory.BookAnOrder(order);

            IsLoading = true;
            return true;
        }

        /// <summary>
        /// Runs on whatever thread processes the order. When that isn't the owner's dispatcher
        /// thread, it calls itself again through Dispatcher.Invoke, which blocks until the owner's
        /// thread has run NavigateTo. With no owner it runs on the current thread. NavigateTo's
        /// result is discarded and null is returned in every case.
        /// </summary>
        TalriZaResult NavigateToProc(int indexOfNavigationSteps)
        {
            if (_dispatcherObject != null && !_dispatcherObject.CheckAccess())
            {
                return (TalriZaResult)_dispatcherObject.Dispatcher.Invoke(new Func<int, TalriZaResult>(NavigateToProc), new object[] { indexOfNavigationSteps });
            }
            NavigateTo(indexOfNavigationSteps);

            return null;
        }

        /// <summary>
        /// Subscribes to each step's view model, gives the steps to the host controller, runs the
        /// host's Preprocessor, then shows the first enabled step the host allows, e.g. with steps
        /// [disabled, enabled] it opens step 1. With no such step GetNextEnabledStep returns -1,
        /// NavigateTo returns false and nothing is shown.
        /// </summary>
        private void OnPageLoaded()
        {
            // Check any <stepTo.viewmodel> whether <viewModel is INotifyPropertyChanged>, 
            // then registering <NavigationSourceObjects_PropertyChangedEventHandler> to its <PropertyChanged>.
            foreach (NavigationStep stepTo in NavigationSteps)
            {
                INotifyPropertyChanged notifyPropertyChanged = stepTo.ViewModel as INotifyPropertyChanged;
                if (notifyPropertyChanged != null)
                {
                    notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(NavigationSourceObjects_PropertyChangedEventHandler);
                    // Because the step is marked initialized here, NavigateTo later skips its own
                    // subscription and Preprocessor call for it. Steps whose view model lacks
                    // INotifyPropertyChanged stay uninitialized and get that setup on their first
                    // visit.
                    stepTo.IsInitialized = true;
                }
            }

            // Give the inherient Step-Infomation of NavigationPageViewModel to Step-views
            if (NavigationHostController != null)
            {
                NavigationHostController.Steps = NavigationSteps;

                // Let implemented navigation-pages to preprocess their bounding relations.
                NavigationHostController.Preprocessor();

            }

            if (NavigationSteps == null)
                return;

            int index = this.GetNextEnabledStep(-1);
            {
                bool ok = NavigateTo(index);
            }
        }

        /// <summary>
        /// Left to the host controller; FinishCommand's CanExecuteChanged is raised when a step's
        /// IsValidData changes, so this is queried again.
        /// </summary>
        private bool CanFinish()
        {
            return NavigationHostController == null || NavigationHostController.CanFinish();
        }

        /// <summary>
        /// Checks and saves the steps in list order and stops at the first one whose view model
        /// reports invalid data or fails SaveData, navigating to it; steps before it have already
        /// saved. Only when every step passes do the host controller's SaveData and Close run.
        /// </summary>
        private void OnFinish()
        {
            // Save datas of Each Step
            if (NavigationSteps != null)
            {
                foreach (INavigationStep step in NavigationSteps)
                {
                    if (step != null)
                    {
                        INavigationBarController ibc = step.ViewModel as INavigationBarController;
                        if (ibc != null && !ibc.IsValidData)
                        {
                            // OnNavigateTo finds the step by SourceUri and SourceId, so the
                            // existing entry is shown rather than a new one added.
                            this.OnNavigateTo(step);
                            return;
                        }

                        INavigationStepController isc = step.ViewModel as INavigationStepController;
                        if (isc != null)
                        {
                            ResultCode resultCode = isc.SaveData(step);
                            // if one Step's save data failed, navigateto this step
                            if (resultCode != ResultCode.OK)
                            {
                                this.OnNavigateTo(step);
                                return;
                            }
                        }
                    }
                }
            }

            // Save data of myself
            if (NavigationHostController != null)
            {
                NavigationHostController.SaveData();
            }

            Close();
        }

        /// <summary>
        /// Closes without saving any step.
        /// </summary>
        private void OnCancel()
        {
            Close();
        }

        /// <summary>
        /// Closes steps in list order and stops at the first that doesn't return OK, leaving the
        /// later steps untouched and raising no DestroyMyself. A parent instance of this class
        /// handles DestroyMyself by removing this object's step.
        /// </summary>
        private void Close()
        {
            // clear steps closing
            if (NavigationSteps != null)
            {
                foreach (INavigationStep step in NavigationSteps)
                {
                    if (CloseStep((NavigationStep)step) != ResultCode.OK)
                    {
                        return;
                    }
                }
            }

            OnPropertyChanged("DestroyMyself");
        }


        /// <summary>
        /// A step that was never initialized has nothing to undo and counts as closed. Otherwise
        /// its view model's Close may refuse, which returns at once and leaves the step initialized
        /// and subscribed. On success the handler is detached and the flag cleared, so a later
        /// visit runs the subscription and Preprocessor again.
        /// </summary>
        private ResultCode CloseStep(NavigationStep step)
        {
            if (!step.IsInitialized)
            {
                return ResultCode.OK;
            }

            INavigationStepController isc = step != null ? step.ViewModel as INavigationStepController : null;
            if (isc != null)
            {
                ResultCode rc = isc.Close(step);
                if (rc != ResultCode.OK)
                {
                    return rc;

                }
            }

            INotifyPropertyChanged notifyPropertyChanged = step.ViewModel as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(NavigationSourceObjects_PropertyChangedEventHandler);

            }

            step.IsInitialized = false;

            return ResultCode.OK;

        }

        private bool CanGoBack()
        {
            // With nothing selected (-1) the search starts at -2 and finds nothing, so Back is
            // disabled.
            return GetPreviousEnabledStep(this.SelectedIndex) >= 0; 
        }

        private void OnGoBack()
        {
            bool ok = false;

            int index = GetPreviousEnabledStep(this.SelectedIndex);
            if (index != -1)
            {
                ok = NavigateTo(index);
            }
        }

        private bool CanGoForward()
        {
            // With nothing selected (-1) the search starts at step 0, so Forward can open the
            // first step.
            return GetNextEnabledStep(this.SelectedIndex) >= 0;
        }

        private void OnGoForward()
        {
            int index = GetNextEnabledStep(this.SelectedIndex);
            if (index != -1)
            {
                NavigateTo(index);
            }
        }

        /// <summary>
        /// A parameter that isn't a step leaves the command enabled, and OnNavigateTo then ignores
        /// it. A step must be enabled, and the host controller must allow the move from
        /// PreviousStep, which is the step left by the last navigation rather than the one shown
        /// now.
        /// </summary>
        private bool CanNavigate(object parameter)
        {
            INavigationStep step = parameter as INavigationStep;
            if (step == null || this.NavigationHostController == null)
            {
                return true;
            }

            return step.IsEnabled && NavigationHostController.CanNavigate(this.PreviousStep, step);
        }

        /// <summary>
        /// Appends a step not yet in the list and shows it, or shows the existing entry after
        /// copying the passed step's UserData onto it. Example: with steps A and B, a new step C is
        /// appended at index 2 and NavigateTo(2) follows; an object with B's SourceUri and SourceId
        /// updates B's UserData and shows index 1.
        /// </summary>
        private void OnNavigateTo(Object parameter)
        {
            INavigationStep step = parameter as INavigationStep;
            if (step == null)
            {
                return;
            }

            int index = FindStep(step.SourceUri, step.SourceId);
            if (index == -1)
            {
                index = NavigationSteps.Count;
                NavigationSteps.Add(step);
            }
            else
            {
                this.NavigationSteps[index].UserData = step.UserData;
            }

            NavigateTo(index);
        }

        /// <summary>
        /// Locates the step whose ViewModel is the same object as sender; == on object compares
        /// references, so an equal but distinct view model isn't matched. Returns -1 when there is
        /// none.
        /// </summary>
        private int Find(object sender)
        {
            int position = -1;

            if (NavigationSteps != null && sender != null)
            {
                ObservableCollection<INavigationStep> resultSteps =
                    new ObservableCollection<INavigationStep>(NavigationSteps.Where(item => item.ViewModel == sender));
                if (resultSteps != null && resultSteps.Count > 0)
                {
                    position = NavigationSteps.IndexOf(resultSteps[0]);
                }
            }

            return position;
        }

        #endregion

        #region EventHandlers

        private void OnLoadCompleted(object sender, NavigationEventArgs e)
        {
            // Apart from NavigateTo's exception path, this is the only place IsLoading is cleared.
            IsLoading = false;
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            // Raised after each navigation so bindings on these properties re-read them.
            OnPropertyChanged("NavigationSteps");
            OnPropertyChanged("Title");
        }

        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {

        }

        private void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {

        }

        private void OnNavigationProgress(object sender, NavigationProgressEventArgs e)
        {

        }

        private void OnNavigationStopped(object sender, NavigationEventArgs e)
        {

        }

        /// <summary>
        /// Receives PropertyChanged from the view models of initialized steps. Senders that don't
        /// implement INavigationBarController are ignored, and only the property names below are
        /// acted on.
        /// </summary>
        private void NavigationSourceObjects_PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            INavigationBarController viewModel = sender as INavigationBarController;
            if (viewModel == null)
                return;

            int index;

            switch (e.PropertyName)
            {
                case "DestroyMyself":
                    index = Find(sender);
                    if (index == -1)
                    {
                        break;
                    }
                    // Computed before removal because RemoveSteps leaves SelectedIndex as it was.
                    // For the other branch, e.g. steps 0 to 3 with 2 shown and 0 destroyed:
                    // SelectedIndex stays 2, now naming the old step 3, and OnGoBack's search from
                    // 1 finds the old step 2 when it is enabled.
                    bool wasShown = index == SelectedIndex;
                    RemoveSteps(index, 1);
                    if (wasShown)
                    {
                        // The shown step is gone, so nothing is left to leave; show the nearest
                        // enabled step before it, or else the next one after it.
                        SelectedIndex = -1;
                        // Example: steps 0 to 3 with 2 shown and destroyed leave three steps, and
                        // the backward search starts at 1; if steps 0 and 1 are unavailable,
                        // GetNextEnabledStep(1) starts at 2, which now holds the old step 3. If no
                        // step qualifies, target is -1 and NavigateTo returns false.
                        int target = GetPreviousEnabledStep(index);
                        if (target == -1)
                        {
                            target = GetNextEnabledStep(index - 1);
                        }
                        NavigateTo(target);
                    }
                    else
                    {
                        // Going back picks the nearest enabled step before the selected index.
                        OnGoBack();
                    }
                    break;

                case "ToolTipString":
                    index = Find(sender);
                    if (index == -1)
                    {
                        break;
                    }

                    // Copies the view model's tooltip onto its own step.
                    NavigationSteps[index].ToolTip = viewModel.ToolTipString;
                    break;

                case "NavigationSteps":
                    // Forwarded under the same name so bindings to this object's NavigationSteps
                    // refresh.
                    OnPropertyChanged(e.PropertyName);
                    break;

                case "Title":
                    // Empty titles are ignored, so the step keeps its previous title.
                    if (String.IsNullOrEmpty(viewModel.Title))
                        break;

                    index = Find(sender);
                    if (index == -1)
                    {
                        break;
                    }

                    NavigationSteps[index].Title = viewModel.Title;
                    break;

                case "IsValidData":
                    // Only commands that were already created are refreshed; both fields stay null
                    // until their property is first read.
                    if (_finishCommand != null)
                    {
                        _finishCommand.RaiseCanExecuteChanged();
                    }

                    if (_navigateCommand != null)
                    {
                        _navigateCommand.RaiseCanExecuteChanged();
                    }
                    break;
            }
        }


        #endregion

        #region pricate mathods

        /// <summary>
        /// Resolves sourceUri with Type.GetType, which needs an assembly-qualified name unless the
        /// type is in the calling assembly or mscorlib, and builds it with its parameterless
        /// constructor. An unresolved name gives a null type, for which Activator.CreateInstance
        /// throws ArgumentNullException; a type that isn't a FrameworkElement yields null.
        /// </summary>
        private object CreateReflectionInstance(string sourceUri)
        {
            if (string.IsNullOrEmpty(sourceUri))
            {
                return null;
            }

            object instance = null;
            Type type = Type.GetType(sourceUri);

            instance = Activator.CreateInstance(type) as FrameworkElement;

            return instance;

        }

        /// <summary>
        /// Scans backward for the nearest enabled step that CanNavigate allows, returning -1 if
        /// none. It starts just before indexFrom, or at the last step when indexFrom is at or past
        /// the end: with 4 steps, indexFrom 2 checks 1 then 0, and indexFrom 4 checks 3 down to 0.
        /// </summary>
        private int GetPreviousEnabledStep(int indexFrom)
        {
            int position = -1;

            if (NavigationSteps != null)
            {
                int startIndex = (indexFrom >= NavigationSteps.Count ? NavigationSteps.Count - 1 : indexFrom - 1);

                for (int i = startIndex; i >= 0; i--)
                {
                    if (NavigationSteps[i].IsEnabled && this.CanNavigate(this.NavigationSteps[i]))
                    {
                        position = i;
                        break;
                    }
                }
            }

            return position;
        }

        /// <summary>
        /// Scans forward for the first enabled step that CanNavigate allows, returning -1 if none.
        /// A negative indexFrom starts at step 0 so the first step can be chosen; otherwise the
        /// scan begins just after indexFrom, e.g. indexFrom 1 checks 2, 3 and onward.
        /// </summary>
        int GetNextEnabledStep(int indexFrom)
        {
            int position = -1;

            if (NavigationSteps != null)
            {
                int startIndex = indexFrom < 0 ? 0 : indexFrom + 1;

                for (int i = startIndex; i < NavigationSteps.Count; i++)
                {
                    if (NavigationSteps[i].IsEnabled && this.CanNavigate(this.NavigationSteps[i]))
                    {
                        position = i;
                        break;
                    }
                }
            }

            return position;
        }

        #endregion
    }
}
