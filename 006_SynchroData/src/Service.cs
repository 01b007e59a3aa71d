/*
 * Runs the sync jobs as a Windows service. Main hands Service1 to the service controller.
 * Service1's OnStart configures logging, then builds one Quartz scheduler with five repeating jobs
 * and starts it, and OnStop shuts that scheduler down. The scheduler is kept in a static field so
 * that OnStop reaches the same instance OnStart created. ProjectInstaller carries the settings an
 * installer tool uses to register the service under LocalSystem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using SynchroData.QuartzTask;
using System.ServiceProcess;
using Quartz;
using Quartz.Impl;
using SynchroData.Mapping;


namespace SynchroData
{
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        public ProjectInstaller()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // serviceInstaller1
            this.serviceInstaller1.DisplayName = "恒达同步数据服务";
            this.serviceInstaller1.ServiceName = "ZENNEDEXSynchroDataSerive";
            // ProjectInstaller
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});

        }

    }

    public class QuartzStart
    {
        public static IScheduler scheduler;

        public static void quartzStart()
        {
            // GetDefaultScheduler is asynchronous, and .Result blocks the starting thread until
            // the scheduler exists.
            scheduler = StdSchedulerFactory.GetDefaultScheduler().Result;
            IJobDetail tableJob = JobBuilder.Create<tableTask>().WithIdentity("tableTask定时作业", "tableTask作业").Build();
            ITrigger tableTrigger = TriggerBuilder.Create().WithIdentity("tableTask定时触发器", "tableTask触发器")
            .StartNow().WithSimpleSchedule(x => x.WithIntervalInSeconds(30).RepeatForever()).Build();
            // The scheduler is not started yet, so jobs only begin running after the Start call
            // below.
            scheduler.ScheduleJob(tableJob, tableTrigger);

            IJobDetail inlineJob = JobBuilder.Create<inlineTask>().WithIdentity("inlineTask定时作业", "inlineTask作业").Build();
            ITrigger inlineTrigger = TriggerBuilder.Create().WithIdentity("inlineTask定时触发器", "inlineTask触发器")
            .StartNow().WithSimpleSchedule(x => x.WithIntervalInSeconds(30).RepeatForever()).Build();
            scheduler.ScheduleJob(inlineJob, inlineTrigger);



            IJobDetail selectJob = JobBuilder.Create<selectTask>().WithIdentity("selectTask定时作业", "selectTask作业").Build();
            ITrigger selectTrigger = TriggerBuilder.Create().WithIdentity("selectTask定时触发器", "selectTask触发器")
            .StartNow().WithSimpleSchedule(x => x.WithIntervalInSeconds(120).RepeatForever()).Build();
            scheduler.ScheduleJob(selectJob, selectTrigger);

            IJobDetail configJob = JobBuilder.Create<configTask>().WithIdentity("configTask定时作业", "configTask作业").Build();
            ITrigger configTrigger = TriggerBuilder.Create().WithIdentity("configTask定时触发器", "configTask触发器")
            .StartNow().WithSimpleSchedule(x => x.WithIntervalInSeconds(30).RepeatForever()).Build();
            scheduler.ScheduleJob(configJob, configTrigger);

            IJobDetail machineJob = JobBuilder.Create<MachineTask>().WithIdentity("MachineTask定时作业", "MachineTask作业").Build();
            ITrigger machineTrigger = TriggerBuilder.Create().WithIdentity("MachineTask定时触发器", "MachineTask触发器")
            .StartNow().WithSimpleSchedule(x => x.WithIntervalInSeconds(60).RepeatForever()).Build();
            scheduler.ScheduleJob(machineJob, machineTrigger);


            //启动
            scheduler.Start().Wait();
        }
    }

    public class Service1 : ServiceBase
    {
        private System.ComponentModel.IContainer components;

        public Service1()
        {
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            try
            {
                // Logging is set up first so that a scheduler failure can be written to the error
                // log.
                Log.SetConfig();
                QuartzStart.quartzStart();
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                // Rethrowing reports the start as failed to the service controller instead of
                // leaving a service running with no jobs.
                throw;
            }
        }
        protected override void OnStop()
        {
            // The ?. handles a stop after a failed start, when the scheduler was never assigned.
            // Wait blocks until Shutdown completes.
            QuartzStart.scheduler?.Shutdown().Wait();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
    static class Program
    {
        static void Main()
        {
            // ServiceBase.Run blocks here while the service runs and returns after it stops.
            ServiceBase.Run(new Service1());
        }
    }
}
