/*
 * Three provider classes let managed code subscribe to COM events through connection points, one
 * class per event interface. Each provider keeps the object it was built from as a connection
 * point container and, on the first add call, looks up one connection point by a fixed interface
 * ID. Every add call creates a fresh sink helper, advises it, and keeps it with its cookie in a
 * list. Remove calls unadvise the first helper holding an equal delegate, and they release the
 * connection point once the last helper goes. Dispose drops whatever is still connected. All list
 * and connection point changes happen while holding a lock on the provider instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;

namespace NBEngineLib
{
	internal sealed partial class _IInstanceManagerEvents_EventProvider : _IInstanceManagerEvents_Event, IDisposable
	{
		/// <summary>
		/// Set once by the constructor and never replaced. Init asks it for the connection point
		/// each time the provider reconnects after being emptied.
		/// </summary>
		private readonly IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Sink helpers in the order they were advised. Each helper carries one cookie and exactly
		/// one non-null delegate. The list is null before the first add and after the last remove
		/// or Dispose, and it is only non-null together with m_ConnectionPoint.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Null means not connected. The add methods test this field, not the list, to decide
		/// whether Init must run first.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint tmp = null;
			// The 16 bytes are used as the GUID's raw byte layout. If FindConnectionPoint throws,
			// both fields keep their old values, so the next add call simply tries Init again.
			Guid tmp_g = new Guid((new byte[] { 164, 17, 190, 60, 143, 200, 187, 72, 167, 34, 219, 209, 43, 143, 149, 244 }));
			this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp_g, out tmp);
			this.m_ConnectionPoint = ((IConnectionPoint)tmp);
			// The list is created here rather than in the constructor, so a provider that never
			// gets a handler allocates nothing.
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		public void add_SetJobStatus(_IInstanceManagerEvents_SetJobStatusEventHandler handler)
		{
			// Locking on the instance serialises every add, remove and Dispose on this provider,
			// so the Init check and the list updates cannot interleave.
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				// A separate helper per handler means adding two handlers advises two sinks, and
				// the source calls each one independently.
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				// Advise runs before the helper is stored. If it throws, the helper never enters
				// the list, so remove and Dispose never try to unadvise a cookie that was not
				// issued.
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_SetJobStatusDelegate = handler;
				// The stored cookie is what remove and Dispose later pass to Unadvise.
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		public void remove_SetJobStatus(_IInstanceManagerEvents_SetJobStatusEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// The list is null if nothing was ever added, or after the last handler was
				// removed or Dispose ran. In those cases removing is a no-op.
				if (this.m_aEventSinkHelpers != null)
				{
					// This count is taken before any removal, so later it still tells whether the
					// list held a single helper. For example, with 3 helpers and a match at index
					// 1, RemoveAt leaves 2, tmp stays 3, and the connection point is kept.
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						// Only helpers created by add_SetJobStatus have this field set. Helpers
						// for other events hold null here and are skipped, so a handler only ever
						// matches within its own event.
						if (tmp1.m_SetJobStatusDelegate != null &&
						    tmp1.m_SetJobStatusDelegate.Equals(handler) == true)
						{
							// The helper leaves the list before Unadvise is called. If Unadvise
							// throws, the delegate is already gone from the list, but its cookie
							// stays advised at the source.
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							// The connection point is released only when the list held exactly one
							// helper, so it is now empty. A later add then runs Init again and
							// fetches a fresh connection point.
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							// Stopping after the first match keeps the loop from reading past the
							// shortened list. It also means a handler that was added twice needs
							// two remove calls.
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Follows the add_SetJobStatus steps but fills the overall-progress delegate field. Its
		/// helpers are therefore matched only by remove_SetOverallProgress.
		/// </summary>
		public void add_SetOverallProgress(_IInstanceManagerEvents_SetOverallProgressEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_SetOverallProgressDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Matches only on the overall-progress delegate field, using the same count-before-removal
		/// rule for releasing the connection point.
		/// </summary>
		public void remove_SetOverallProgress(_IInstanceManagerEvents_SetOverallProgressEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_SetOverallProgressDelegate != null &&
						    tmp1.m_SetOverallProgressDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Each path-list handler gets its own advised sink. These sinks share the one connection
		/// point with every other event of this provider.
		/// </summary>
		public void add_SelectPathList(_IInstanceManagerEvents_SelectPathListEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_SelectPathListDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Helpers added for other events are skipped because their path-list delegate field is
		/// null.
		/// </summary>
		public void remove_SelectPathList(_IInstanceManagerEvents_SelectPathListEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_SelectPathListDelegate != null &&
						    tmp1.m_SelectPathListDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Uses the same lazy Init and advise-then-store order as the other add methods in this
		/// provider.
		/// </summary>
		public void add_SetForegroundWindow(_IInstanceManagerEvents_SetForegroundWindowEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_SetForegroundWindowDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removing the last remaining helper of any event, not just this one, releases the
		/// connection point for all events of the provider.
		/// </summary>
		public void remove_SetForegroundWindow(_IInstanceManagerEvents_SetForegroundWindowEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_SetForegroundWindowDelegate != null &&
						    tmp1.m_SetForegroundWindowDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// The delegate is stored only after Advise returns a cookie.
		/// </summary>
		public void add_ExecuteCommand(_IInstanceManagerEvents_ExecuteCommandEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_ExecuteCommandDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Equality comes from Delegate.Equals, so the match needs the same target and method, not
		/// the same delegate instance.
		/// </summary>
		public void remove_ExecuteCommand(_IInstanceManagerEvents_ExecuteCommandEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_ExecuteCommandDelegate != null &&
						    tmp1.m_ExecuteCommandDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// The helper for this event starts with all other delegate fields unset.
		/// </summary>
		public void add_GetActiveWizard(_IInstanceManagerEvents_GetActiveWizardEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_GetActiveWizardDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Only the first matching helper is unadvised per call.
		/// </summary>
		public void remove_GetActiveWizard(_IInstanceManagerEvents_GetActiveWizardEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_GetActiveWizardDelegate != null &&
						    tmp1.m_GetActiveWizardDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// This is the last of the seven add methods sharing the single connection point found by
		/// Init.
		/// </summary>
		public void add_GetActivePage(_IInstanceManagerEvents_GetActivePageEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IInstanceManagerEvents_SinkHelper tmp = new _IInstanceManagerEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_GetActivePageDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// When the list held one helper, the connection point is released and both fields are
		/// nulled, putting the provider back into its unconnected state.
		/// </summary>
		public void remove_GetActivePage(_IInstanceManagerEvents_GetActivePageEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_IInstanceManagerEvents_SinkHelper tmp1 = ((_IInstanceManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_GetActivePageDelegate != null &&
						    tmp1.m_GetActivePageDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// The cast throws if the object does not provide a connection point container. The
		/// connection point is not looked up here but on the first add call.
		/// </summary>
		public _IInstanceManagerEvents_EventProvider(Object container)
		{
			this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
		}

		public void Dispose() {
			// Unadvises every sink still connected and releases the connection point, so the
			// source stops calling handlers that were never removed.
			System.Threading.Monitor.Enter(this);
			try
			{
				// There is nothing to undo when no handler is connected, so Dispose called twice,
				// or on an unused provider, does no COM work.
				if (this.m_ConnectionPoint != null)
				{
					// Unadvise is called in list order, using the cookie from each helper.
					foreach (_IInstanceManagerEvents_SinkHelper tmp in this.m_aEventSinkHelpers)
						this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
					// This runs after all cookies are unadvised, because Unadvise needs the live
					// connection point.
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
					this.m_ConnectionPoint = null;
					this.m_aEventSinkHelpers = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
			// GC.SuppressFinalize runs outside the lock, and it runs even when the try block
			// caught an exception from Unadvise or ReleaseComObject.
			GC.SuppressFinalize(this);
		}

	}

	internal sealed partial class _INBRemoteHostEvents_EventProvider : _INBRemoteHostEvents_Event, IDisposable
	{
		/// <summary>
		/// Plays the same role as in the instance-manager provider: fixed at construction and
		/// queried again each time Init runs.
		/// </summary>
		private readonly IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Holds this provider's own sink helpers. It is null before the first add and after the
		/// last removal or Dispose.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Connection point for this event interface, found by Init; null means no handler is
		/// connected.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint tmp = null;
			// A different 16-byte ID from the other providers, so this provider attaches to a
			// separate connection point on the same kind of container.
			Guid tmp_g = new Guid((new byte[] { 46, 81, 57, 180, 96, 169, 5, 67, 184, 220, 168, 146, 222, 156, 220, 8 }));
			this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp_g, out tmp);
			this.m_ConnectionPoint = ((IConnectionPoint)tmp);
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		/// <summary>
		/// The connection point is found lazily on the first subscription, and a new sink is
		/// advised for each handler.
		/// </summary>
		public void add_UpdateStatus(_INBRemoteHostEvents_UpdateStatusEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_INBRemoteHostEvents_SinkHelper tmp = new _INBRemoteHostEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_UpdateStatusDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// The count is read before removal. Only when it was 1 does the provider release the
		/// connection point and reset both fields.
		/// </summary>
		public void remove_UpdateStatus(_INBRemoteHostEvents_UpdateStatusEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_INBRemoteHostEvents_SinkHelper tmp1 = ((_INBRemoteHostEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_UpdateStatusDelegate != null &&
						    tmp1.m_UpdateStatusDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Stores the log-message delegate only after Advise has succeeded, so a failed advise
		/// leaves the list unchanged.
		/// </summary>
		public void add_AddLogMsg(_INBRemoteHostEvents_AddLogMsgEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_INBRemoteHostEvents_SinkHelper tmp = new _INBRemoteHostEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_AddLogMsgDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Helpers from add_UpdateStatus or add_ShowDialog have a null log-message field and never
		/// match here.
		/// </summary>
		public void remove_AddLogMsg(_INBRemoteHostEvents_AddLogMsgEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_INBRemoteHostEvents_SinkHelper tmp1 = ((_INBRemoteHostEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_AddLogMsgDelegate != null &&
						    tmp1.m_AddLogMsgDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Shares this provider's single connection point with the other two events of this
		/// interface.
		/// </summary>
		public void add_ShowDialog(_INBRemoteHostEvents_ShowDialogEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_INBRemoteHostEvents_SinkHelper tmp = new _INBRemoteHostEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_ShowDialogDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// After the last helper is removed, a later add of any of the three events reconnects
		/// through Init.
		/// </summary>
		public void remove_ShowDialog(_INBRemoteHostEvents_ShowDialogEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_INBRemoteHostEvents_SinkHelper tmp1 = ((_INBRemoteHostEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_ShowDialogDelegate != null &&
						    tmp1.m_ShowDialogDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Only the container reference is stored. No COM call happens until a handler is added.
		/// </summary>
		public _INBRemoteHostEvents_EventProvider(Object container)
		{
			this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
		}

		/// <summary>
		/// Any exception is caught, so the lock is still released. Fields not yet reset stay as
		/// they were.
		/// </summary>
		public void Dispose() {
			// Unadvises every sink still connected and releases the connection point, so the
			// source stops calling handlers that were never removed.
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint != null)
				{
					// This loop runs only while the connection point is non-null, which is also
					// when the list is non-null.
					foreach (_INBRemoteHostEvents_SinkHelper tmp in this.m_aEventSinkHelpers)
						this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
					this.m_ConnectionPoint = null;
					this.m_aEventSinkHelpers = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
			GC.SuppressFinalize(this);
		}

	}

	internal sealed partial class _INBJobEvents_EventProvider : _INBJobEvents_Event, IDisposable
	{
		/// <summary>
		/// Container for the job-event connection point, set by the constructor.
		/// </summary>
		private readonly IConnectionPointContainer m_ConnectionPointContainer;

		private System.Collections.ArrayList m_aEventSinkHelpers;

		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Connects this provider to its own interface ID and starts an empty helper list.
		/// </summary>
		private void Init()
		{
			IConnectionPoint tmp = null;
			Guid tmp_g = new Guid((new byte[] { 176, 131, 40, 188, 122, 43, 84, 76, 184, 85, 111, 184, 55, 215, 228, 71 }));
			this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp_g, out tmp);
			this.m_ConnectionPoint = ((IConnectionPoint)tmp);
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		/// <summary>
		/// With no handler connected yet, Init runs before the sink is advised.
		/// </summary>
		public void add_PreOpenBackup(_INBJobEvents_PreOpenBackupEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_INBJobEvents_SinkHelper tmp = new _INBJobEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_PreOpenBackupDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Returns without effect when the handler was never added or was already removed.
		/// </summary>
		public void remove_PreOpenBackup(_INBJobEvents_PreOpenBackupEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_INBJobEvents_SinkHelper tmp1 = ((_INBJobEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_PreOpenBackupDelegate != null &&
						    tmp1.m_PreOpenBackupDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// A new sink is advised for each call, even when the same handler was added before.
		/// </summary>
		public void add_PostOpenBackup(_INBJobEvents_PostOpenBackupEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_INBJobEvents_SinkHelper tmp = new _INBJobEvents_SinkHelper();
				int dwCookie;
				this.m_ConnectionPoint.Advise(tmp, out dwCookie);
				tmp.m_dwCookie = dwCookie;
				tmp.m_PostOpenBackupDelegate = handler;
				this.m_aEventSinkHelpers.Add(tmp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Matches only on the post-open delegate field. When this was the last helper, the
		/// connection point is released so no sink stays advised.
		/// </summary>
		public void remove_PostOpenBackup(_INBJobEvents_PostOpenBackupEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_aEventSinkHelpers != null)
				{
					int tmp = this.m_aEventSinkHelpers.Count;
					for (int tmp0 = 0; tmp0 < tmp; ++tmp0)
					{
						_INBJobEvents_SinkHelper tmp1 = ((_INBJobEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp0]));
						if (tmp1.m_PostOpenBackupDelegate != null &&
						    tmp1.m_PostOpenBackupDelegate.Equals(handler) == true)
						{
							this.m_aEventSinkHelpers.RemoveAt(tmp0);
							this.m_ConnectionPoint.Unadvise(tmp1.m_dwCookie);
							if (tmp != 1)
							{
							}
							else
							{
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		/// <summary>
		/// The container cast happens here, so a wrong object fails at construction rather than at
		/// the first subscription.
		/// </summary>
		public _INBJobEvents_EventProvider(Object container)
		{
			this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
		}

		/// <summary>
		/// Leaves the provider unconnected. A later add would run Init and connect again.
		/// </summary>
		public void Dispose() {
			// Unadvises every sink still connected and releases the connection point, so the
			// source stops calling handlers that were never removed.
			System.Threading.Monitor.Enter(this);
			try
			{
				if (this.m_ConnectionPoint != null)
				{
					foreach (_INBJobEvents_SinkHelper tmp in this.m_aEventSinkHelpers)
						this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
					this.m_ConnectionPoint = null;
					this.m_aEventSinkHelpers = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
			// Reached whether or not the cleanup inside the try block succeeded.
			GC.SuppressFinalize(this);
		}

	}
}
