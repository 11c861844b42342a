/*
 * Runs a queue of ICommand objects in order and reports progress through seven events. Callers
 * fill Commands, register handlers, then call one of the run methods. Each run drains the queue
 * from the front, raising start first and finish last, with about-to and increment events around
 * each command and decrement events during undo. Execute undoes finished commands in reverse order
 * on the first failure, ExecuteNoRollback carries on past failures, and UnExecute undoes every
 * queued command in queue order. Messages passed to the about-to and error events are also written
 * to the class logger.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mirilix.Studio.Administration.Models.Commands;
using log4net;

namespace Mirilix.Studio.Administration.ControlPanel
{
	public class Dispatch
	{
		/// <summary>
		/// One logger, named after this class, shared by every Dispatch instance.
		/// </summary>
		private static readonly ILog cLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public static ILog Log
		{
			get { return cLog; }
		}

		public delegate void OnStart();
		public delegate void OnAboutToIncrement(string message);
		public delegate void OnIncrement();
		public delegate void OnError(string message);
		public delegate void OnAboutToDecrement(string message);
		public delegate void OnDecrement();
		public delegate void OnFinish();

		/// <summary>
		/// The events are private, so outside code can only add handlers through the Register
		/// methods, and nothing here removes them.
		/// </summary>
		private event OnStart cOnStart;
		private event OnAboutToIncrement cOnAboutToIncrement;
		private event OnIncrement cOnIncrement;
		private event OnError cOnError;
		private event OnAboutToDecrement cOnAboutToDecrement;
		private event OnDecrement cOnDecrement;
		private event OnFinish cOnFinish;

		/// <summary>
		/// The run methods consume this list with Dequeue, so it is empty afterwards unless Execute
		/// stops early.
		/// </summary>
		public Queue<ICommand> Commands { get; private set; }

		public Dispatch()
		{
			Commands = new Queue<ICommand>();
		}

		private void TriggerOnStart()
		{
			if (cOnStart != null)
				cOnStart();
		}

		private void TriggerOnFinish()
		{
			if (cOnFinish != null)
				cOnFinish();
		}

		/// <summary>
		/// Null or empty descriptions are not logged but are still passed on to handlers.
		/// </summary>
		private void TriggerOnAboutToIncrement(string message)
		{
			if (! String.IsNullOrEmpty(message))
				Log.Info(message);
			if (cOnAboutToIncrement != null)
				cOnAboutToIncrement(message);
		}

		private void TriggerOnIncrement()
		{
			if (cOnIncrement != null)
				cOnIncrement();
		}

		private void TriggerOnAboutToDecrement(string message)
		{
			if (! String.IsNullOrEmpty(message))
				Log.Info(message);
			if (cOnAboutToDecrement != null)
				cOnAboutToDecrement(message);
		}

		private void TriggerOnDecrement()
		{
			if (cOnDecrement != null)
				cOnDecrement();
		}

		/// <summary>
		/// Only logs; it is used alone where handlers should not see the message, such as the full
		/// exception text in ExecuteNoRollback.
		/// </summary>
		private void TriggerOnError(string message)
		{
			Log.Error(message);
		}

		/// <summary>
		/// Logs before notifying handlers, so the log entry is written even if a handler throws.
		/// </summary>
		private void TriggerOnErrorEventHandler(string message)
		{
			TriggerOnError(message);
			if (cOnError != null)
				cOnError(message);
		}

		public void RegisterOnStartEventHandler(OnStart pEventHandler)
		{
			cOnStart += pEventHandler;
		}

		public void RegisterOnErrorEventHandler(OnError pEventHandler)
		{
			cOnError += pEventHandler;
		}

		public void RegisterOnAboutToIncrementEventHandler(OnAboutToIncrement pEventHandler)
		{
			cOnAboutToIncrement += pEventHandler;
		}

		public void RegisterOnIncrementEventHandler(OnIncrement pEventHandler)
		{
			cOnIncrement += pEventHandler;
		}

		public void RegisterOnAboutToDecrementEventHandler(OnAboutToDecrement pEventHandler)
		{
			cOnAboutToDecrement += pEventHandler;
		}

		public void RegisterOnDecrementEventHandler(OnDecrement pEventHandler)
		{
			cOnDecrement += pEventHandler;
		}

		public void RegisterOnFinishEventHandler(OnFinish pEventHandler)
		{
			cOnFinish += pEventHandler;
		}

		/// <summary>
		/// A command is pushed only after its Execute returns, so the stack holds exactly the
		/// finished commands. Example: with A, B, C queued and B failing, A is pushed, B gets its
		/// own UnExecute, A is popped and undone, and C stays in Commands because the loop breaks.
		/// </summary>
		public void Execute()
		{
			TriggerOnStart();
			Stack<ICommand> stack = new Stack<ICommand>();

			while (Commands.Count > 0)
			{
				ICommand command = Commands.Dequeue();

				try
				{
					TriggerOnAboutToIncrement(command.ExecuteDescription);
					command.Execute();

					stack.Push(command);

					TriggerOnIncrement();
				}
				catch (Exception ex)
				{
					TriggerOnErrorEventHandler(ex.ToString());

					try
					{
						// The failing command is undone first. It raises no decrement because it
						// never raised an increment.
						command.UnExecute();
					}
					catch (Exception undoEx)
					{
						TriggerOnErrorEventHandler(undoEx.ToString());
					}

					// Undo runs last-done first. The pop sits inside the try, so a failing undo is
					// reported and the loop moves on to the next command.
					while (stack.Count > 0)
					{
						try
						{
							ICommand c = stack.Pop();
							TriggerOnAboutToDecrement(c.UnExecuteDescription);
							c.UnExecute();
							TriggerOnDecrement();
						}
						catch (Exception undoEx)
						{
							TriggerOnErrorEventHandler(undoEx.ToString());
						}
					}

					break;     // stop executing commands
				}
			}

			TriggerOnFinish();
		}

		/// <summary>
		/// Every command runs even after failures. Handlers receive a fixed message while the full
		/// exception is only logged, and the increment in finally fires for failed commands too.
		/// </summary>
		public void ExecuteNoRollback()
		{
			TriggerOnStart();

			while (Commands.Count > 0)
			{
				try
				{
					ICommand command = Commands.Dequeue();

					TriggerOnAboutToIncrement(command.ExecuteDescription);
					command.Execute();
				}
				catch (Exception ex)
				{
					TriggerOnErrorEventHandler(Demeanor.StringEncryptor.Decrypt("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓙᓎᓛᓏᓘᓛᓖᒉᓘᓙᓎᓛᓊᓝᓒᓘᓗᒗᒗᒗ"));
					TriggerOnError(ex.ToString());
				}
				finally
				{
					TriggerOnIncrement();
				}
			}

			TriggerOnFinish();
		}

		/// <summary>
		/// Undoes in queue order, not reversed. A failing undo is reported, raises no increment,
		/// and the next command still runs.
		/// </summary>
		public void UnExecute()
		{
			TriggerOnStart();

			while (Commands.Count > 0)
			{
				try
				{
					ICommand command = Commands.Dequeue();

					TriggerOnAboutToIncrement(command.UnExecuteDescription);
					command.UnExecute();

					TriggerOnIncrement();
				}
				catch (Exception ex)
				{
					TriggerOnErrorEventHandler(ex.ToString());
				}
			}

			TriggerOnFinish();
		}

		public void UnExecuteQueueAsStack()
		{
			// Reverse the queue so that the last queued command is undone first.

			Queue<ICommand>.Enumerator e = this.Commands.GetEnumerator();
			// Pushing the queued items and enqueuing the pops reverses the order, so A, B, C
			// becomes C, B, A before UnExecute drains it.
			Stack<ICommand> stack = new Stack<ICommand>();

			while (e.MoveNext())
			{
				ICommand item = e.Current;
				stack.Push(item);
			}

			this.Commands.Clear();

			while (stack.Count > 0)
			{
				this.Commands.Enqueue(stack.Pop());
			}

			this.UnExecute();
		}
	}
}
