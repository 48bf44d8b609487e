/*
 * Wraps a task so views can bind to its state and result. While the task still runs, Watch awaits
 * it, swallows any exception, then raises PropertyChanged for the status flags and, by outcome,
 * for the cancel, fault or result properties. A task already finished at construction gets no
 * watcher, and TaskCompletion stays null.
 */
using System;
using System.Threading.Tasks;

namespace MILATIA.WPF.Common.MVVM.Async
{
	public sealed class FieldAsync<TResult> : ViewModelBase
	{
		public FieldAsync(Task<TResult> task)
		{
			Task = task;
			if (!task.IsCompleted)
			{
				TaskCompletion = Watch(task);
			}
		}

		public Task TaskCompletion { get; private set; }
		public Task<TResult> Task { get; private set; }

		/// <summary>
		/// Returns default until the task ran to completion, so reading it never blocks or
		/// rethrows.
		/// </summary>
		public TResult Result
		{
			get
			{
				if (Task.Status != TaskStatus.RanToCompletion)
				{
					return default(TResult);
				}

				return Task.Result;
			}
		}

		public TaskStatus Status
		{
			get { return Task.Status; }
		}

		public bool IsCompleted
		{
			get { return Task.IsCompleted; }
		}

		public bool IsNotCompleted
		{
			get { return !Task.IsCompleted; }
		}

		public bool IsSuccessfullyCompleted
		{
			get { return Task.Status == TaskStatus.RanToCompletion; }
		}

		public bool IsCanceled
		{
			get { return Task.IsCanceled; }
		}

		public bool IsFaulted
		{
			get { return Task.IsFaulted; }
		}

		public AggregateException Exception
		{
			get { return Task.Exception; }
		}

		public Exception InnerException
		{
			get { return Task.Exception?.InnerException; }
		}

		public string ErrorMessage
		{
			get { return Task.Exception?.InnerException?.Message; }
		}

		/// <summary>
		/// The catch keeps a fault or cancellation from surfacing through TaskCompletion; the
		/// outcome is then read from the task's flags.
		/// </summary>
		private async Task Watch(Task task) // observe exceptions
		{
			try
			{
				await task;
			}
			catch
			{
				//Expected
			}

			RaisePropertyChanged(nameof(Status));
			RaisePropertyChanged(nameof(IsCompleted));
			RaisePropertyChanged(nameof(IsNotCompleted));

			if (task.IsCanceled)
			{
				RaisePropertyChanged(nameof(IsCanceled));
			}
			else if (task.IsFaulted)
			{
				RaisePropertyChanged(nameof(IsFaulted));
				RaisePropertyChanged(nameof(Exception));
				RaisePropertyChanged(nameof(InnerException));
				RaisePropertyChanged(nameof(ErrorMessage));
			}
			else
			{
				RaisePropertyChanged(nameof(IsSuccessfullyCompleted));
				RaisePropertyChanged(nameof(Result));
			}
		}
	}
}
