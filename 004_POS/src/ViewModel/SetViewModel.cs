/*
 * Backs the settings screen, which binds this terminal to a meter of a store. When a login session
 * exists, the constructor fills SetModel from it (client phone, name and the store list).
 * Otherwise it reads the single client, meter and store records from the local tables. Choosing a
 * store converts that store's meters into tf_meter_record rows in set.meterList. Bind looks up the
 * selected meter by name there and registers it on a background task. Quit switches the main page
 * according to the login state, and Exit ends the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using POS.Model.Models;
using POS.Model.Response;

namespace POS.ViewModel
{
    public class SetViewModel : ViewModelBase
    {
        public SetViewModel()
        {
            _set = new SetModel();
            List<Storeinfo> storeList = new List<Storeinfo>();
            // CashRegisterVariable.logindata decides the source of every field; storeInfo is
            // enumerated as key/value pairs and only the values are kept.
            if(CashRegisterVariable.logindata!=null)
            {
                foreach (var store in CashRegisterVariable.logindata.storeInfo)
                {
                    storeList.Add(store.Value);
                }
                set.phone = CashRegisterVariable.logindata.CLIENT_PHONE;
                set.clientName = CashRegisterVariable.logindata.CLIENT_NAME;
                set.storeList = storeList;
            }
            else
            {
                // Each local record is checked for null on its own, so a missing table row just
                // leaves its fields unset. storeList stays null in this branch, which keeps
                // CanExcuteBind false.
                var client= DAL.SqlDbHelper.GetData<Model.MySQL.tf_client_record>("select * from tf_client_record;");
                var meter = DAL.SqlDbHelper.GetData<Model.MySQL.tf_meter_record>("select * from tf_meter_record;");
                var store = DAL.SqlDbHelper.GetData<Model.MySQL.tf_store_record>("select * from tf_store_record;");
                if (client != null)
                {
                    set.phone = client.CLIENT_PHONE;
                    set.clientName = client.CLIENT_NAME;
                }
                if(meter!=null)
                {
                    set.meterName = meter.MACHINE_NAME;
                }
                if (store != null)
                {
                    set.storeName = store.STORE_NAME;
                }
            }
        }

        #region
        /// <summary>
        /// 设置数据
        /// </summary>
        private SetModel _set;
        /// <summary>
        /// 门店下拉框按钮命令
        /// </summary>
        private RelayCommand<Storeinfo> selectionStoreCmd;
        /// <summary>
        /// 退出设置按钮命令
        /// </summary>
        private RelayCommand quitCmd;
        /// <summary>
        /// 绑定按钮委托
        /// </summary>
        RelayCommand bindCmd;
        /// <summary>
        /// 关闭程序按钮命令
        /// </summary>
        private RelayCommand exitCmd;


        /// <summary>
        /// 设置数据
        /// </summary>
        public SetModel set
        {
            get
            {
                return _set;
            }
            set
            {
                _set = value;
                RaisePropertyChanged(() => set);
            }
        }
        /// <summary>
        /// 门店下拉框按钮命令
        /// </summary>
        public RelayCommand<Storeinfo> SelectionStoreCmd
        {
            get
            {
                if (selectionStoreCmd == null)
                {
                    return new RelayCommand<Storeinfo>((p) =>
                    {
                        ExcuteSelectionStore(p);
                    });
                }
                return selectionStoreCmd;
            }
            set
            {
                selectionStoreCmd = value;
            }
        }

        /// <summary>
        /// 退出设置按钮命令
        /// </summary>
        public RelayCommand QuitCmd
        {
            get
            {
                if (quitCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteQuit();
                    });
                }
                return quitCmd;
            }
            set
            {
                quitCmd = value;
            }
        }

        /// <summary>
        /// 绑定按钮命令
        /// </summary>
        public RelayCommand BindCmd
        {
            get
            {
                if (bindCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteBind();
                    }, CanExcuteBind);
                }
                return bindCmd;
            }
            set
            {
                bindCmd = value;
            }
        }

        /// <summary>
        /// 关闭程序按钮命令
        /// </summary>
        public RelayCommand ExitCmd
        {
            get
            {
                if (exitCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteExit();
                    });
                }
                return exitCmd;
            }
            set
            {
                exitCmd = value;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 门店下选择框按钮
        /// </summary>
        public void ExcuteSelectionStore(Storeinfo store)
        {
            // Builds a new list for each selection and replaces meterList wholesale, so meters
            // from a previously chosen store never remain.
            List<Model.MySQL.tf_meter_record> dd = new List<Model.MySQL.tf_meter_record>();
            SynchroData.Mapping.typeConversion tc = new SynchroData.Mapping.typeConversion();
            foreach (var met in store.meterInfo)
            {
                Model.MySQL.tf_meter_record tempData = new Model.MySQL.tf_meter_record();
                tempData.SEQNO = met.SEQNO;
                tempData.MACHINE_NO = met.MACHINE_NO;
                tempData.MACHINE_NAME = met.MACHINE_NAME;
                tempData.REGISTER_IP = met.REGISTER_IP;
                tempData.REMARKS = met.REMARKS;
                tempData.USE_STATUS = met.USE_STATUS;
                tempData.U_ID = met.U_ID;
                // The three time fields are converted from timestamps with timestampToDateTime;
                // the other fields are copied as they are.
                tempData.CREATETIME = tc.timestampToDateTime(met.CREATETIME);
                tempData.UPDATETIME = tc.timestampToDateTime(met.UPDATETIME);
                tempData.CLIENT_CODE = met.CLIENT_CODE;
                tempData.STORE_CODE = met.STORE_CODE;
                tempData.VAILD_TIME = tc.timestampToDateTime(met.VAILD_TIME);
                tempData.ONLINE = met.ONLINE;
                tempData.SYN_STATUS = met.SYN_STATUS;
                dd.Add(tempData);
            }
            set.meterList = dd;
        }

        /// <summary>
        /// 退出设置按钮
        /// </summary>
        public void ExcuteQuit()
        {
            // Without a login session the main page is shown; with one, the login page is shown.
            // The choice works by setting pageContext on the shared MainViewModel.
            string page = CashRegisterVariable.logindata == null ? "../Pages/main.xaml" : "../Pages/Login.xaml";
            MainViewModel main = CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>();
            main.main.pageContext = page;
        }
        /// <summary>
        /// 绑定按钮
        /// </summary>
        public void ExcuteBind()
        {
            // meterList is filled only by ExcuteSelectionStore, so a store must be chosen first.
            // Find returns the first meter whose MACHINE_NAME equals the selected name, or null
            // when none does, and that result is passed on unchanged.
            Model.MySQL.tf_meter_record tf_Meter_Record = set.meterList.Find(x => x.MACHINE_NAME== set.meterName);
            BLL.Bind bind = new BLL.Bind();
            Task.Run(() =>
            {
                // Registration runs on a pool thread and receives this view model, so it can
                // update the settings while the UI stays responsive.
                bind.RegisterMachineCode(tf_Meter_Record, this);
            });
            
        }
        
        /// <summary>
        /// 禁用/启用绑定按钮
        /// </summary>
        /// <returns></returns>
        private bool CanExcuteBind()
        {
            // Binding needs the login store list plus both a meter name and a store name; any of
            // them missing disables the button.
            if (set.storeList == null)
            {
                return false;
            }
            if (set.meterName == null || set.storeName == null)
            {
                return false;
            }


            return true;
        }
        /// <summary>
        /// 关闭程序
        /// </summary>
        public void ExcuteExit()
        {
            // Ends the process immediately with the current Environment.ExitCode, without the
            // usual window closing sequence.
            Environment.Exit(Environment.ExitCode);
        }



        #endregion
    }
}
