using System;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Wraps an IDisposable such that it is only disposed once all of its references
	/// are disposed of.
	///
	/// SharedDisposable is more useful than multiple Composed IDisposable because each reference
	/// is conceptually and logically equal.
	///
	/// A reference cannot be retrieved once the reference t disposable reaches 0.
	/// </summary>
	public class SharedDisposable<T> : IDisposable 
		where T : class, IDisposable
	{
		/// <summary>
		/// One Target is held by every share, so the count and the value are common to all of them.
		/// </summary>
		private class Target
		{
			public T value;
			public uint count;
		}
		private readonly Target target;
		private bool disposed;

		public T Value { get { return target.value; } }

		/// <summary>
		/// `SharedDisposable` object can only created with one reference
		/// </summary>
		/// <param name="value"></param>
		public SharedDisposable(T value)
		{
			target = new Target { value = value, count = 1 };
		}

		/// <summary>
		/// private constructor for `Share`
		/// </summary>
		/// <param name="share"></param>
		private SharedDisposable(SharedDisposable<T> share)
		{
			// Locking the shared target keeps the zero check and the increment atomic against a
			// Dispose running at the same moment.
			lock(share.target)
			{
				if (share.target.count == 0)
				{
					throw new ObjectDisposedException("share", "Target object has been disposed before being shared.");
				}

				this.target = share.target;
				this.target.count += 1;
			}
		}

		/// <summary>
		/// Increment reference count
		/// </summary>
		public SharedDisposable<T> Share()
		{
			return new SharedDisposable<T>(this);
		}

		/// <summary>
		/// Decrement reference count
		/// </summary>
		public void Dispose()
		{
			lock (target)
			{
				// Only the call that brings the count to zero disposes the value. Disposing one
				// reference twice decrements only once.
				if (disposed)
				{
					return;
				}
				disposed = true;
				if(--target.count == 0)
				{
					Value.Dispose();
				}
			}
		}
	}
}
