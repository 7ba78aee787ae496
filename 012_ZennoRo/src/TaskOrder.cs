/*
 * Runs queued delegates one at a time on a background worker, keyed by caller-chosen strings,
 * through a lazily created shared instance. BeginInvoke records a task as Wait and calls start,
 * which launches doWork unless a worker is already running. doWork repeatedly takes a waiting
 * task, marks it Doing, invokes it and records Done or Exception, then ends when nothing waits or
 * StopAll has set the stop flag. The worker's continuation restarts it if tasks arrived meanwhile.
 * Both dictionaries change together under a lock on dictTaskStatus, and callers poll QueryStatus
 * and QueryResult for the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace ZennoRo {
    /// <summary>
    /// 维护一个全局的按序执行对列
    /// </summary>
    public class TaskOrder {
        /// <summary>
        /// Creates the shared instance on first access and returns that same object afterwards.
        /// </summary>
        public static TaskOrder Instance {
            get {
                if(_intance==null) {
                    _intance=  new TaskOrder();
                }
                return _intance;
            }
        }

        /// <summary>
        /// Set by StopAll and cleared by the next BeginInvoke; doWork checks it before each task,
        /// and the continuation will not restart while it is set.
        /// </summary>
        private bool isStopAll = false;
        /// <summary>
        /// True from start until the worker's continuation runs, so at most one doWork loop is
        /// started through start.
        /// </summary>
        private bool isRuning = false;
        private static TaskOrder _intance;
        private Dictionary<string,TaskInfo> dictTasks = new Dictionary<string, TaskInfo>();
        private Dictionary<string,TaskStatus> dictTaskStatus = new Dictionary<string, TaskStatus>();

        /// <summary>
        /// Both callers, BeginInvoke and the continuation, hold the dictTaskStatus lock here, so
        /// the check and set of isRuning happen under that lock.
        /// </summary>
        private void start() {
            //其他任务还在跑的话就啥都不用做
            if(this.isRuning) {
                return;
            }

            //标记为任务执行状态
            this.isRuning=true;

            Task t = Task.Factory.StartNew(() => {
                this.doWork();
            });

            //当任务执行完毕后
            t.ContinueWith((preTask) => {
                // Reading Exception marks any fault of the worker task as observed.
                var ex = preTask.Exception;//取 task 的异常信息

                //标记状态为闲置
                lock(this.dictTaskStatus) {
                    this.isRuning=false;
                    // Picks up a task added after doWork found nothing waiting but before isRuning
                    // was cleared, whose own start call returned early.
                    if(!this.isStopAll&&this.dictTaskStatus.ContainsValue(TaskStatus.Wait)) {
                        this.start();
                    }
                }
            });
         }

        private void doWork() {
            while(true) {
                // Stopping only takes effect between tasks; a delegate already running finishes.
                if(isStopAll) {
                    return;
                }

                TaskInfo task = null;

                lock(this.dictTaskStatus) {
                    // Takes the first waiting key the dictionary's enumeration yields.
                    foreach(var key in dictTaskStatus.Keys) {
                        if(dictTaskStatus[key]==TaskStatus.Wait) {
                            task=this.dictTasks[key];
                            break;
                        }
                    }
                }

                //当任务执行队列为0时，停止任务
                if(task==null) {
                    return;
                }

                //标记任务执行状态为doing
                this.setStatus(task,TaskStatus.Doing);

                try {
                    // DynamicInvoke passes Args as the parameters; a void delegate leaves Result
                    // null, and an exception thrown by the target arrives wrapped in
                    // TargetInvocationException.
                    task.Result=  task.ExecMethod.DynamicInvoke(task.Args);
                    this.setStatus(task,TaskStatus.Done);
                } catch(Exception ex) {
                    this.setStatus(task,TaskStatus.Exception);
                    task.ExceptionContent=ex.ToString();
                }

                //清空变量,help gc
                task=null;
            }
        }

        /// <summary>
        /// Writes the status only while this task is still the one queued under its key, so a
        /// task cleared by StopAll neither re-adds its key nor marks a newer task of that key.
        /// </summary>
        private void setStatus(TaskInfo task,TaskStatus status) {
            lock(this.dictTaskStatus) {
                TaskInfo queued;
                if(this.dictTasks.TryGetValue(task.key,out queued)&&queued==task) {
                    this.dictTaskStatus[task.key]=status;
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown key, and also while the task is waiting or running, or if
        /// its delegate returned nothing.
        /// </summary>
        public object QueryResult(string taskKey) {
            if(!this.dictTasks.Keys.Contains(taskKey)) {
                return null;
            }

            return this.dictTasks[taskKey].Result;
        }

        /// <summary>
        /// None means the key was never added, or was removed or cleared by StopAll.
        /// </summary>
        public TaskStatus QueryStatus(string taskKey) {
            if(!this.dictTaskStatus.Keys.Contains(taskKey)) {
                return TaskStatus.None;
            }

            return this.dictTaskStatus[taskKey];
        }

        /// <summary>
        /// A delegate that is still running keeps going, but setStatus will not record its outcome
        /// because its key is gone.
        /// </summary>
        public void StopAll() {
            this.isStopAll=true;

            lock(this.dictTaskStatus) {
                this.dictTasks.Clear();
                this.dictTaskStatus.Clear();
            }
        }

        /// <summary>
        /// A key already present is ignored, even when its task is Done or Exception, so reusing a
        /// key needs RemoveTask first.
        /// </summary>
        public void BeginInvoke(string taskKey,Delegate method,params object[] args) {
            if(this.dictTasks.Keys.Contains(taskKey)) {
                return;
            }

            this.isStopAll=false;
        

            TaskInfo task = new TaskInfo() { key=taskKey,ExecMethod=method,Args=args };

            //添加到任务队列
            lock(this.dictTaskStatus) {
                this.dictTasks.Add(taskKey,task);
                this.dictTaskStatus.Add(taskKey,TaskStatus.Wait);

                //开始执行
                this.start();
            }
        }

        /// <summary>
        /// Tasks marked Doing are kept; removing a Wait task means it never runs.
        /// </summary>
        public void RemoveTask(string taskID) {
            if(this.dictTasks.Keys.Contains(taskID)&&this.dictTaskStatus[taskID]!=TaskStatus.Doing) {
                this.dictTasks.Remove(taskID);
                this.dictTaskStatus.Remove(taskID);
            }
        }
    }

    /// <summary>
    /// 每个序列的任务信息
    /// </summary>
    public class TaskInfo {
        public string key { get; set; }
        public Delegate ExecMethod { get; set; }
        public object[] Args { get; set; }
        public object Result { get; set; }
        public string ExceptionContent { get; set; }

        public override string ToString() {
            return "TaskInfo" + this.key;
        }
    }
}
