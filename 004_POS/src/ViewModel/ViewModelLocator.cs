/*
 * Registers the application's view models with MvvmLight's SimpleIoc container and exposes each
 * one as a property for XAML bindings. The constructor points the common ServiceLocator at
 * SimpleIoc.Default, then registers the view models only outside the designer. Every property
 * resolves through ServiceLocator.Current, so a locator instance must be constructed before any
 * property is read. Resolution without a key returns one cached instance per type, so code such as
 * GetSystemInfo that calls ServiceLocator directly gets the same MainViewModel the bindings use.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using POS.View;

namespace POS.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // The provider is set unconditionally, so ServiceLocator.Current is available in the
            // designer as well as at run time.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registration happens only at run time; in the XAML designer the container is left
            // without these types.
            if (!GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                // Register<T>() with no arguments only records the type. Each view model is
                // constructed on its first GetInstance call, so constructor work runs the first
                // time a binding or a caller asks for it.
                SimpleIoc.Default.Register<MainViewModel>();
                SimpleIoc.Default.Register<LoginViewModel>();
                SimpleIoc.Default.Register<CashRegisterViewModel>();
                SimpleIoc.Default.Register<SetViewModel>();
                SimpleIoc.Default.Register<StatisticsViewModel>();
                SimpleIoc.Default.Register<DetailedViewModel>();
                SimpleIoc.Default.Register<RetailViewModel>();
                SimpleIoc.Default.Register<StatisticsSubPageViewModel>();
                SimpleIoc.Default.Register<SurveyViewModel>();
                SimpleIoc.Default.Register<ServerCardViewModel>();
                SimpleIoc.Default.Register<FlipCardViewModel>();
                SimpleIoc.Default.Register<DishCardViewModel>();
                SimpleIoc.Default.Register<ProductionCardViewModel>();
                SimpleIoc.Default.Register<BusinessHoursViewModel>();
                SimpleIoc.Default.Register<PrintBillViewModel>();
                SimpleIoc.Default.Register<validTimeViewModel>();
            }
        }

        public MainViewModel Main
        {
            get
            {
                // Each property is a plain lookup with no caching of its own. The container
                // decides the instance's lifetime and returns the same instance on every read.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public LoginViewModel Login
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LoginViewModel>();
            }
        }

        public CashRegisterViewModel CashRegister
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CashRegisterViewModel>();
            }
        }

        public SetViewModel Set
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SetViewModel>();
            }
        }

        public StatisticsViewModel Statistics
        {
            get
            {
                return ServiceLocator.Current.GetInstance<StatisticsViewModel>();
            }
        }

        public DetailedViewModel Detailed
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DetailedViewModel>();
            }
        }

        public RetailViewModel Retail
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RetailViewModel>();
            }
        }


        public StatisticsSubPageViewModel StatisticsSubPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<StatisticsSubPageViewModel>();
            }
        }
        public SurveyViewModel Survey
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SurveyViewModel>();
            }
        }

        public ServerCardViewModel ServerCard
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ServerCardViewModel>();
            }
        }

        public FlipCardViewModel FlipCard
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FlipCardViewModel>();
            }
        }
        public DishCardViewModel DishCard
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DishCardViewModel>();
            }
        }
        public ProductionCardViewModel ProductionCard
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ProductionCardViewModel>();
            }
        }
        public BusinessHoursViewModel BusinessHours
        {
            get
            {
                return ServiceLocator.Current.GetInstance<BusinessHoursViewModel>();
            }
        }

        public PrintBillViewModel PrintBill
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PrintBillViewModel>();
            }
        }

        public validTimeViewModel validTime
        {
            get
            {
                return ServiceLocator.Current.GetInstance<validTimeViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}
