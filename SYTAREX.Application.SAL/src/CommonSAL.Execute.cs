/*
 * Runs WCF service calls for derived service-access classes and turns every failure into state on
 * the object instead of a thrown exception. Each Execute or ExecuteAsync helper resets ErrorCode,
 * sets the channel's operation timeout, and registers the subscription id with
 * UserMessageInspector. When ForceServer is set or SpecialUserId is positive, it also registers a
 * special user value, then invokes the supplied delegate. A failure is logged and the channel
 * closed, and HandleException maps known exception types and server fault codes to ErrorCode and
 * ErrorMessage. The subscription mapping is removed in a finally block, and the channel is closed
 * on success. The generic class keeps the channel in its proxy field, so Dispose and the
 * PrepareChannel, ExecuteMethodAsync, Close sequence can reach it; the base-class helpers use a
 * local variable instead.
 */
#region Using

using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.Behaviours;
using System.Threading;
using Microsoft.VisualStudio.Threading;

#endregion

namespace SYTAREX.Application
{
	/// <summary>
	/// Adds overloads bound to one service contract that keep the channel in the proxy field, so it
	/// can be closed on failure, by Close after a prepared call, or by Dispose.
	/// </summary>
	public abstract class CommonSAL<TService> : CommonSAL, IDisposable where TService : class
	{
		/// <summary>
		/// Channel of the call in progress. It is set on entry and reset to default once closed, so
		/// Dispose only closes a channel that a call left open.
		/// </summary>
		private TService proxy;

		/// <summary>
		/// Synchronous call returning a value. On success the result is returned and the channel
		/// closed. On failure default(TResult) is returned (null for references, 0 for int) and the
		/// error is described by ErrorCode and ErrorMessage; for unhandled errors
		/// LastExceptionMessage also gets the full ex.ToString() text.
		/// </summary>
		protected TResult Execute<TResult>(TService service, Func<TService, TResult> method)
		{
			TResult res = default(TResult);
			// Cleared first so the caller can tell a failure of this call from one left over from
			// an earlier call.
			ErrorCode = 0;
			// Stored in the field so the catch block, and Dispose if the call never finishes, can
			// reach the channel.
			proxy = service;

			// Must precede the call so the call runs under Timeout; see UpdateTimeout for the
			// under-one-second case.
			UpdateTimeout(service);

            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);
            // ForceServer takes precedence: when it is set, the fixed value is registered and
            // SpecialUserId is ignored. Otherwise SpecialUserId is registered only when positive,
            // so 0 or a negative id adds nothing.
            if (ForceServer)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            } else if (SpecialUserId > 0) {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }
            try
			{
				res = method(service);
			}
			catch (Exception ex)
			{
				Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
				// SafeClose resets only its own parameter, so the field is reset here. After this,
				// the closing SafeClose below finds null and does nothing.
				SafeClose(proxy);
				proxy = default(TService);

				// Handled errors (cancellation, typed faults with detail, communication and
				// timeout errors) have already filled ErrorCode and ErrorMessage, so only
				// ErrorHandled is set. Example: a TimeoutException leaves ErrorCode as
				// TimeoutException and ErrorMessage as its message, and default(TResult) is
				// returned.
				if (HandleException(ex))
				{
					ErrorHandled = true;
					return default(TResult);
				}

				// Reached for any other exception or for a fault without detail; in the latter
				// case the resource message set by HandleFaultException is replaced here by
				// ex.Message. Control then leaves the catch and reaches the return of res, which
				// is still default.
				ErrorMessage = ex.Message;
				ErrorCode = SytarexServerErrorCodes.UnknownException;
				LastExceptionMessage = ex.ToString();
			}
			finally
			{
                // Runs on every exit, including the early return inside the catch, so the
                // subscription registered for this channel does not outlive the call.
                UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
			}
			// On success proxy still holds the channel and is closed here; after an unhandled
			// failure it is already default and SafeClose returns at once.
			SafeClose(proxy);
			proxy = default(TService);

			return res;
		}
		/// <summary>
		/// First step of a three-step call. It sets up the channel as Execute does but invokes
		/// nothing; the caller then uses ExecuteMethodAsync and finishes with Close, which removes
		/// the mapping and closes the channel stored here.
		/// </summary>
		protected void PrepareChannel(TService service)
		{
			ErrorCode = 0;
			proxy = service;

			UpdateTimeout(service);

            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);

            if (ForceServer)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            }
            else if (SpecialUserId > 0) {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }
		}

		/// <summary>
		/// Runs the delegate on a channel prepared by PrepareChannel. It neither registers nor
		/// removes the subscription mapping and leaves the channel open on success, so Close must
		/// follow. On failure it closes the proxy field, not the service argument.
		/// </summary>
		protected async Task<TResult> ExecuteMethodAsync<TResult>(TService service, Func<TService, Task<TResult>> method)
		{
			TResult res = default(TResult);
			ErrorCode = 0;

			try
			{
				// With a token other than None, WithCancellation ends the await with an
				// OperationCanceledException once the token is cancelled, which HandleException
				// maps to OperationCanceled. The service call itself keeps running; only the wait
				// is abandoned.
				if (ct != CancellationToken.None)
				{
					// ConfigureAwait(true) resumes on the captured context, so the error
					// properties written after the await are set on the caller's context.
					res = await method(service).WithCancellation(ct).ConfigureAwait(true);
				}
				else
				{
					res = await method(service);
				}


			}
			catch (Exception ex)
			{
				Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
				SafeClose(proxy);
				proxy = default(TService);

				if (HandleException(ex))
				{
					ErrorHandled = true;
					return default(TResult);
				}

				ErrorMessage = ex.Message;
				ErrorCode = SytarexServerErrorCodes.UnknownException;
				LastExceptionMessage = ex.ToString();
				// Unlike the synchronous Execute, this returns from inside the catch, so nothing
				// after the try runs on failure.
				return default(TResult);
			}

			// The channel is still open here; Close ends the sequence.
			return res;
		}

		/// <summary>
		/// Ends a PrepareChannel sequence. The mapping is removed for the given service, but the
		/// channel closed is the one in the proxy field. That field is already null if
		/// ExecuteMethodAsync failed, and SafeClose then does nothing.
		/// </summary>
		protected void Close(TService service)
		{
			UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
			SafeClose(proxy);
			proxy = default(TService);
		}

		/// <summary>
		/// Asynchronous counterpart of Execute&lt;TResult&gt;, with the same setup, mapping removal
		/// and closing; unlike the synchronous version, every failure returns from inside the
		/// catch.
		/// </summary>
		protected async Task<TResult> ExecuteAsync<TResult>(TService service, Func<TService, Task<TResult>> method)
		{
			TResult res = default(TResult);
			ErrorCode = 0;
			proxy = service;

			UpdateTimeout(service);

			UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);

			if (ForceServer)
			{
				UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
			}
			else if (SpecialUserId > 0)
			{
				UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
			}

			// The two branches differ only in whether WithCancellation wraps the task; each has
			// its own try, catch and finally.
			if (ct != CancellationToken.None)
			{
				try
				{
					res = await method(service).WithCancellation(ct).ConfigureAwait(true);
				}
				catch (Exception ex)
				{
					Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
					SafeClose(proxy);
					proxy = default(TService);

					if (HandleException(ex))
					{
						ErrorHandled = true;
						return default(TResult);
					}

					ErrorMessage = ex.Message;
					ErrorCode = SytarexServerErrorCodes.UnknownException;
					LastExceptionMessage = ex.ToString();
					return default(TResult);
				}
				finally
				{
					UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
				}
			}
			else
			{
				try
				{
					res = await method(service).ConfigureAwait(true);
				}
				catch (Exception ex)
				{
					Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
					SafeClose(proxy);
					proxy = default(TService);

					if (HandleException(ex))
					{
						ErrorHandled = true;
						return default(TResult);
					}

					ErrorMessage = ex.Message;
					ErrorCode = SytarexServerErrorCodes.UnknownException;
					LastExceptionMessage = ex.ToString();
					return default(TResult);
				}
				finally
				{
					UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
				}
			}

			// Reached only on success, because every catch path returns. The channel is closed
			// after the finally has already removed the mapping.
			SafeClose(proxy);
			proxy = default(TService);
			return res;
		}

		/// <summary>
		/// Void synchronous call with the same flow as Execute&lt;TResult&gt;. Unhandled failures
		/// set only ErrorCode and ErrorMessage, leaving LastExceptionMessage as it was, and return
		/// straight from the catch.
		/// </summary>
		protected void Execute(TService service, Action<TService> method)
		{
			ErrorCode = 0;
			UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);
			if (ForceServer)
			{
				UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
			}
			else if (SpecialUserId > 0)
			{
				UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
			}
			// Set after the inspector registration but before UpdateTimeout, which reads it.
			proxy = service;

			UpdateTimeout(proxy);
			try
			{
				method(service);
			}
			catch (Exception ex)
			{
				Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
				SafeClose(proxy);
				proxy = default(TService);

				if (HandleException(ex))
				{
					ErrorHandled = true;
					return;
				}

				ErrorMessage = ex.Message;
				ErrorCode = SytarexServerErrorCodes.UnknownException;
				return;
			}
			finally
			{
				UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
			}
			SafeClose(proxy);
			proxy = default(TService);
		}

		/// <summary>
		/// Void asynchronous call. Its awaits carry no ConfigureAwait, so they also resume on the
		/// captured context. An unhandled failure does not return from the catch: it sets ErrorCode
		/// and ErrorMessage, then falls through to SafeClose with proxy already reset, which does
		/// nothing.
		/// </summary>
		protected async Task ExecuteAsync(TService service, Func<TService, Task> method)
		{
			ErrorCode = 0;

            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);

            if (ForceServer)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            }
            else if (SpecialUserId > 0)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }
            proxy = service;

			UpdateTimeout(proxy);
			if (ct != CancellationToken.None)
			{
				try
				{
					await method(service).WithCancellation(ct);
				}
				catch (Exception ex)
				{
					Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
					SafeClose(proxy);
					proxy = default(TService);

					if (HandleException(ex))
					{
						ErrorHandled = true;
						return;
					}

					ErrorMessage = ex.Message;
					ErrorCode = SytarexServerErrorCodes.UnknownException;
				}
				finally
				{
					UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
				}
			}
			else
			{
				try
				{
					await method(service);
				}
				catch (Exception ex)
				{
					Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
					SafeClose(proxy);
					proxy = default(TService);

					if (HandleException(ex))
					{
						ErrorHandled = true;
						return;
					}

					ErrorMessage = ex.Message;
					ErrorCode = SytarexServerErrorCodes.UnknownException;
				}
				finally
				{
					UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
				}
			}
			// Closes the channel only after a successful await; after a failure the field is
			// already default.
			SafeClose(proxy);
			proxy = default(TService);
		}


        #region IDisposable Members

        /// <summary>
        /// Closes a channel still held in the field, for example when a PrepareChannel sequence was
        /// not finished with Close. It uses the parameterless SafeClose, which closes or aborts the
        /// channel but does not dispose it as an IClientChannel.
        /// </summary>
        public void Dispose()
		{
			if (proxy != null)
			{
				SafeClose();
				proxy = default(TService);
			}
		}

		#endregion

		#region Protected metody

		/// <summary>
		/// Metoda pro bezpečné uzavření spojení se vzdáleným serverem
		/// </summary>
		private void SafeClose()
		{
			if (proxy == null)
				return;

			ICommunicationObject proxyToClose = (ICommunicationObject)proxy;
			if (proxyToClose == null)
				return;

			// Close throws for a channel in the faulted state; Abort then tears it down without
			// the orderly shutdown. Failures of either step are only written to the console, so
			// nothing escapes Dispose.
			try
			{
				proxyToClose.Close();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				try
				{
					proxyToClose.Abort();
				}
				catch (Exception ex2)
				{
					Console.WriteLine(ex2.ToString());
				}
			}
			// Reset after closing so a second Dispose finds null and returns at once.
			proxy = default(TService);
		}
	}

	/// <summary>
	/// The helpers for any service contract, also one other than the derived class's own. Being
	/// declared in the base, they lose to the generic class's overloads when the service is the
	/// class's own, and serve the calls that go through another contract.
	/// </summary>
	public abstract partial class CommonSAL
	{
		/// <summary>
		/// Copies Timeout onto the channel's OperationTimeout unless Timeout is under one second.
		/// For example, 0.5 s gives TotalSeconds 0.5 and the channel keeps its configured timeout,
		/// while 30 s is applied. Precondition when Timeout is applied: the service is an
		/// IClientChannel.
		/// </summary>
		protected void UpdateTimeout<TService>(TService service)
		{
			if (Timeout.TotalSeconds < 1)
				return;

			(service as IClientChannel).OperationTimeout = Timeout;
		}

		/// <summary>
		/// Pomocná metoda pro spuštění metody v kontextu služby WCF
		/// </summary>
		/// <typeparam name="TService"></typeparam>
		/// <typeparam name="TResult"></typeparam>
		/// <param name="service"></param>
		/// <param name="method"></param>
		/// <returns></returns>
		protected TResult Execute<TService, TResult>(TService service, Func<TService, TResult> method) where TService : class
		{
			// Unlike the generic class's overload, the channel lives only in a local variable, so
			// the proxy field and Dispose never see it. An unhandled failure stores ex.Message
			// rather than the full ToString text in LastExceptionMessage.
			TResult res = default(TResult);
			ErrorCode = 0;
            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);
			if (ForceServer)
			{
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            }
			else if (SpecialUserId > 0)
			{
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }

            // Resetting this local after closing changes neither the caller's reference nor any
            // field.
            TService proxy = service;
            UpdateTimeout(proxy);
			try
			{
				res = method(service);
			}
			catch (Exception ex)
			{
				Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
				SafeClose(proxy);
				proxy = default(TService);

				if (HandleException(ex))
				{
					ErrorHandled = true;
					return default(TResult);
				}

				ErrorMessage = ex.Message;
				ErrorCode = SytarexServerErrorCodes.UnknownException;
				LastExceptionMessage = ex.Message;
			}
			finally
			{
                UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
			}
			SafeClose(proxy);
			proxy = default(TService);

			return res;
		}

        /// <summary>
        /// A single try covers both the token and no-token cases, and the awaits carry no
        /// ConfigureAwait. Every failure returns default from inside the catch; on success the
        /// channel is closed after the finally has removed the mapping.
        /// </summary>
        protected async Task<TResult> ExecuteAsync<TService, TResult>(TService service, Func<TService, Task<TResult>> method) where TService : class
        {
            ErrorCode = 0;

            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);
            if (ForceServer)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            }
            else if (SpecialUserId > 0)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }

            TService proxy = service;
            UpdateTimeout(proxy);

            TResult result = default(TResult);
            try
            {
                if (ct != CancellationToken.None)
                {
                    result = await method(service).WithCancellation(ct);
                }
                else
                {
                    result = await method(service);
                }
            }
            catch (Exception ex)
            {
                Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                SafeClose(proxy);
                proxy = default(TService);

                if (HandleException(ex))
                {
                    ErrorHandled = true;
                    return default(TResult);
                }

                ErrorMessage = ex.Message;
                ErrorCode = SytarexServerErrorCodes.UnknownException;
                LastExceptionMessage = ex.Message;
                return default(TResult);
            }
            finally
            {
                UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
            }
            // The local is not reset here because it goes out of scope when the method returns.
            SafeClose(proxy);

            return result;
        }

		/// <summary>
		/// Pomocná metoda pro spuštění metody v kontextu služby WCF
		/// </summary>
		/// <typeparam name="TService"></typeparam>
		/// <param name="service"></param>
		/// <param name="method"></param>
		protected void Execute<TService>(TService service, Action<TService> method) where TService : class
		{
			// An unhandled failure sets ErrorCode and ErrorMessage only and falls through to the
			// final SafeClose, which does nothing because the local was reset in the catch.
			ErrorCode = 0;
            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);
            if (ForceServer)
			{
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            }
			else if (SpecialUserId > 0)
			{
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }
            TService proxy = service;

			UpdateTimeout(proxy);
			try
			{
				method(service);
			}
			catch (Exception ex)
			{
                Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                SafeClose(proxy);
				proxy = default(TService);

				if (HandleException(ex))
				{
					ErrorHandled = true;
					return;
				}

				ErrorMessage = ex.Message;
				ErrorCode = SytarexServerErrorCodes.UnknownException;
			}
			finally
			{
                UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
			}
            SafeClose(proxy);
			proxy = default(TService);
		}

        protected async Task ExecuteAsync<TService>(TService service, Func<TService, Task> method) where TService : class
        {
            // Same flow as the void Execute above, awaited. An unhandled failure falls through to
            // SafeClose with a reset local, so only a successful call closes here.
            ErrorCode = 0;

            UserMessageInspector.AddChannelSubscriptionInfo(service as IClientChannel, SubscribeId);

            if (ForceServer)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, -765342);
            }
            else if (SpecialUserId > 0)
            {
                UserMessageInspector.AddChannelSpecialUserInfo(service as IClientChannel, SpecialUserId);
            }

            TService proxy = service;
            UpdateTimeout(proxy);

            try
            {
                if (ct != CancellationToken.None)
                {
                    await method(service).WithCancellation(ct);
                }
                else
                {
                    await method(service);
                }
            }
            catch (Exception ex)
            {
                Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                SafeClose(proxy);
                proxy = default(TService);

                if (HandleException(ex))
                {
                    ErrorHandled = true;
                    return;
                }

                ErrorMessage = ex.Message;
                ErrorCode = SytarexServerErrorCodes.UnknownException;
            }
            finally
            {
                UserMessageInspector.RemoveSubscriptionMapping(service as IClientChannel);
            }

            SafeClose(proxy);
        }

        /// <summary>
        /// Closes any service object that is an ICommunicationObject: Close first, then Abort if
        /// Close throws, then Close and Dispose through IClientChannel when it is one. Every
        /// exception is written to the console and none escapes, and a null service is a no-op. The
        /// final assignment changes only this parameter, which is why each caller resets its own
        /// variable or field.
        /// </summary>
        protected void SafeClose<TService>(TService proxy) where TService : class
        {
            if (proxy == null)
                return;

            ICommunicationObject proxyToClose = (ICommunicationObject)proxy;
            if (proxyToClose == null)
                return;

            try
            {
                proxyToClose.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                try
                {
                    proxyToClose.Abort();
                }
                catch (Exception ex2)
                {
                    Console.WriteLine(ex2.ToString());
                }
            }
            // A second pass through the client channel interface, with its own catch, so a failure
            // here cannot undo the close or abort already done above.
            try
            {
                IClientChannel ch = proxy as IClientChannel;
                if (ch != null)
                {
                    ch.Close();
                    ch.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            proxy = default(TService);
        }

		/// <summary>
		/// Metoda pro jednotné ošetření výjimek obdržených z volání služeb
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		protected bool HandleException(Exception ex)
		{
			#region Excetion handling
			// Returns true when the exception has been translated into ErrorCode and ErrorMessage,
			// false when the caller must record it as unknown. The order matters:
			// FaultException<T> derives from CommunicationException, so the typed fault must be
			// tested first, or server faults would be reported as communication problems.
			// TaskCanceledException derives from OperationCanceledException and is caught by the
			// first test.
			if (ex is OperationCanceledException)
			{
				this.ErrorCode = SytarexServerErrorCodes.OperationCanceled;
				return true;
			}

			if (ex is FaultException<IccServerException>)
			{
				return HandleFaultException(ex as FaultException<IccServerException>);
			}

			if (ex is CommunicationException)
			{
				HandleCommException(ex as CommunicationException);
				return true;
			}

			if (ex is TimeoutException)
			{
				HandleTimeoutException(ex as TimeoutException);
				return true;
			}
			#endregion

			// Any other type, such as InvalidOperationException, is left to the caller, which then
			// sets UnknownException.
			return false;
		}

		/// <summary>
		/// Maps a server fault's numeric code to ErrorCode and a localized message. Every fault
		/// that carries detail counts as handled, so only a missing Detail returns false.
		/// </summary>
		private bool HandleFaultException(FaultException<IccServerException> faultEx)
		{
			if (faultEx.Detail == null)
			{
				ErrorCode = SytarexServerErrorCodes.UnknownException;
				ErrorMessage = IccDictionary.Messages_ServiceFaultUnknownException;
				return false;
			}
            IccServerException iccException = faultEx.Detail;
			// The int sent by the server is cast to the enum. A code with no case below, including
			// a value the enum does not name, reaches the default branch and is passed through
			// with the server's own message, details and detail data.
			switch ((SytarexServerErrorCodes)iccException.ErrorCode)
			{
				case SytarexServerErrorCodes.NullParameter:
					ErrorCode = SytarexServerErrorCodes.NullParameter;
					// The server's message is inserted into the localized format, and its Details
					// are kept in LastExceptionDetail.
					ErrorMessage = String.Format(IccDictionary.Messages_ServiceFaultNullParameter,
					                             iccException.Message);
					LastExceptionDetail = iccException.Details;
					return true;

				case SytarexServerErrorCodes.InvalidParameter:
					ErrorCode = SytarexServerErrorCodes.InvalidParameter;
					ErrorMessage = String.Format(IccDictionary.Messages_ServiceFaultInvalidParameter,
					                             iccException.Message);
					LastExceptionDetail = iccException.Details;
					return true;

				case SytarexServerErrorCodes.DataChange:
					ErrorCode = SytarexServerErrorCodes.DataChange;
					// Both the message and the detail come from local resources rather than from
					// the server; the detail resource is also the format argument.
					ErrorMessage = String.Format(IccDictionary.DataChangedByAnotherUserMustRevert, IccDictionary.DataChangedByAnotherUserMustRevert_Details);
					LastExceptionDetail = IccDictionary.DataChangedByAnotherUserMustRevert_Details; 
					return true;

				case SytarexServerErrorCodes.UnknownException:
					ErrorCode = SytarexServerErrorCodes.UnknownException;
					ErrorMessage = IccDictionary.Messages_ServiceFaultUnknownException;
					LastExceptionMessage = iccException.Message;
					LastExceptionDetail = iccException.Details;
					return true;

				case SytarexServerErrorCodes.DatabaseUpdateException:
					ErrorCode = SytarexServerErrorCodes.DatabaseUpdateException;
					ErrorMessage = IccDictionary.Messages_ServiceFaultDatabaseUpdate;
					LastExceptionMessage = iccException.Message;
					LastExceptionDetail = iccException.Details;
					return true;

                // This and several later cases set only ErrorCode and ErrorMessage, leaving
                // LastExceptionMessage and LastExceptionDetail as earlier calls left them.
                case SytarexServerErrorCodes.PIULinkUseInSrcDec:
                    ErrorCode = SytarexServerErrorCodes.PIULinkUseInSrcDec;
                    ErrorMessage = IccDictionary.Messages_PIULinkUseInSrcDec;
                    return true;

                case SytarexServerErrorCodes.CommunicationProblem:
					ErrorCode = SytarexServerErrorCodes.CommunicationProblem;
					ErrorMessage = IccDictionary.Messages_ServiceFaultCommunicationProblem;
					LastExceptionMessage = iccException.Message;
					LastExceptionDetail = iccException.Details;
					return true;

				case SytarexServerErrorCodes.ExceedMaxElements:
					ErrorCode = SytarexServerErrorCodes.ExceedMaxElements;
					ErrorMessage = IccDictionary.ICC_Service_License_Warning_ExceedMaxElements;
					return true;

                case SytarexServerErrorCodes.ExceedMaxUserTableElements:
                    ErrorCode = SytarexServerErrorCodes.ExceedMaxUserTableElements;
                    ErrorMessage = IccDictionary.ICC_Service_License_Warning_ExceedMaxUserTableElements;
                    return true;

                case SytarexServerErrorCodes.ExceedMaxNewIrriv:
                    ErrorCode = SytarexServerErrorCodes.ExceedMaxNewIrriv;
                    ErrorMessage = IccDictionary.ICC_Service_License_Warning_ExceedMaxNewIrriv;
                    return true;

                case SytarexServerErrorCodes.MeteringFieldUnitColNotFound:
					ErrorCode = SytarexServerErrorCodes.MeteringFieldUnitColNotFound;
					ErrorMessage = IccDictionary.Messages_ServiceFaultNoFreeRowInFieldUnit;
					return true;

				case SytarexServerErrorCodes.MeteringDataColError:
					ErrorCode = SytarexServerErrorCodes.MeteringDataColError;
					// Unlike the resource-based cases around it, this case shows the server's own
					// message text and keeps its DetailData.
					ErrorMessage = faultEx.Detail.Message;
					LastExceptionDetailData = faultEx.Detail.DetailData;
					return true;

				case SytarexServerErrorCodes.FieldUnitTypeCannotBeResolved:
					ErrorCode = SytarexServerErrorCodes.FieldUnitTypeCannotBeResolved;
					ErrorMessage = IccDictionary.Messages_ServiceFaultCannotResolveFieldUnitType;
					return true;

				case SytarexServerErrorCodes.TableIRRinetServerCannotBeUpdated:
					ErrorCode = SytarexServerErrorCodes.TableIRRinetServerCannotBeUpdated;
					ErrorMessage = IccDictionary.Messages_ServiceFaultCannotUpdateIRRInetServer;
					LastExceptionMessage = iccException.Message;
					LastExceptionDetail = iccException.Details;
					return true;

				case SytarexServerErrorCodes.WDRequestWaterAssocLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestWaterAssocLimit;
					ErrorMessage = IccDictionary.Message_WDRequestWaterAssocLimit;
					return true;
				case SytarexServerErrorCodes.WDRequestConsumerPointFlowLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestConsumerPointFlowLimit;
					ErrorMessage = IccDictionary.Message_WDRequestConsumerPointFlowLimit;
					return true;
				case SytarexServerErrorCodes.WDRequestConsumerPointQuotaLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestConsumerPointQuotaLimit;
					ErrorMessage = IccDictionary.Message_WDRequestConsumerPointQuotaLimit;
					return true;

				case SytarexServerErrorCodes.WDRequestCropTypeQuotaLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestCropTypeQuotaLimit;
					ErrorMessage = IccDictionary.Message_WDRequestCropTypeQuotaLimit;
					return true;

				case SytarexServerErrorCodes.WDRequestDistNodeFlowLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestDistNodeFlowLimit;
					ErrorMessage = IccDictionary.Message_WDRequestDistNodeFlowLimit;
					return true;

				case SytarexServerErrorCodes.WDRequestWaterSourceFlowLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestWaterSourceFlowLimit;
					ErrorMessage = IccDictionary.Message_WDRequestWaterSourceFlowLimit;
					return true;

				case SytarexServerErrorCodes.WDRequestWaterSourceQuotaLimit:
					ErrorCode = SytarexServerErrorCodes.WDRequestWaterSourceQuotaLimit;
					ErrorMessage = IccDictionary.Message_WDRequestWaterSourceQuotaLimit;
					return true;

				case SytarexServerErrorCodes.WDRequestWaterSourceTimeError:
					ErrorCode = SytarexServerErrorCodes.WDRequestWaterSourceTimeError;
					ErrorMessage = IccDictionary.Message_WDRequestWaterSourceTimeError;
					return true;

				case SytarexServerErrorCodes.WDRequestDayRequestCountError:
					ErrorCode = SytarexServerErrorCodes.WDRequestDayRequestCountError;
					ErrorMessage = IccDictionary.Message_WDRequestDayRequestCountError;
					return true;

				case SytarexServerErrorCodes.WDRequestWeekRequestCountError:
					ErrorCode = SytarexServerErrorCodes.WDRequestWeekRequestCountError;
					ErrorMessage = IccDictionary.Message_WDRequestWeekRequestCountError;
					return true;

				case SytarexServerErrorCodes.WDRequestMonthRequestCountError:
					ErrorCode = SytarexServerErrorCodes.WDRequestMonthRequestCountError;
					ErrorMessage = IccDictionary.Message_WDRequestMonthRequestCountError;
					return true;

				case SytarexServerErrorCodes.WDRequestBlockedError:
					ErrorCode = SytarexServerErrorCodes.WDRequestBlockedError;
					ErrorMessage = IccDictionary.Message_WDRequestBlockedError;
					return true;

				default:
					ErrorCode = (SytarexServerErrorCodes)iccException.ErrorCode;
					ErrorMessage = iccException.Message;
					LastExceptionDetail = iccException.Details;
					LastExceptionDetailData = iccException.DetailData;
					return true;

			}
		}

		/// <summary>
		/// Timeout and communication errors use the exception's own message rather than a resource
		/// text, and they do not touch LastExceptionMessage.
		/// </summary>
		private void HandleTimeoutException(TimeoutException timeoutEx)
		{
			ErrorCode = SytarexServerErrorCodes.TimeoutException;
			ErrorMessage = timeoutEx.Message;
		}

		private void HandleCommException(CommunicationException commEx)
		{
			ErrorCode = SytarexServerErrorCodes.CommunicationProblem;
			ErrorMessage = commEx.Message;
		}
		#endregion
	}


}
