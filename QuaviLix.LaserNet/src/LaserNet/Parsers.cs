/*
 * Wrappers around native number and currency parsers and their settings. Each base class uses one
 * pattern: Dispose() and the finalizer both call the virtual Dispose(bool), which reaches
 * ReleaseNative either directly or through DisposeManaged. The output-settings subclasses run
 * their own empty cleanup, then the base cleanup in a finally block. Each parser constructor asks
 * Module1.@new for 8 bytes and constructs the native parser there only when that call returns
 * non-null.
 */
using System;
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	public partial class NumberSettings: IDisposable
	{
		~NumberSettings()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::Parsers.NumberSettings* nativeSettings;
	}
}
namespace QuaviLix.LaserNet
{
	public class NumberOutputSettings: NumberSettings
	{
		/// <summary>
		/// The private DisposeManaged and ReleaseNative here are separate methods, not overrides of
		/// the base ones. Only base.Dispose reaches the inherited cleanup, and the finally block
		/// makes it run even if this class's part throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else 
			{
				try
				{
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		private void DisposeManaged()
		{
		}
		private void ReleaseNative()
		{
		}
	}
}
namespace QuaviLix.LaserNet
{
	public partial class NumberParser: IDisposable
	{
		public unsafe NumberParser(){
			// A null allocation leaves nativeParser null rather than throwing, so a parser built
			// that way holds no native object.
			global::Parsers.NumberParser* memory = (global::Parsers.NumberParser*)Module1.@new(8ul);
			if (memory != null)
			{
				nativeParser = Module1.NumberParserConstruct(memory);
			}
		}
		~NumberParser()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::Parsers.NumberParser* nativeParser;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class CurrencySettings: IDisposable
	{
		~CurrencySettings()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::Parsers.CurrencySettings* nativeSettings;
	}
}
namespace QuaviLix.LaserNet
{
	public class CurrencyOutputSettings: CurrencySettings
	{
		/// <summary>
		/// Same ordering as NumberOutputSettings: this class's empty cleanup first, then
		/// CurrencySettings cleanup in finally.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else 
			{
				try
				{
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		private void DisposeManaged()
		{
		}
		private void ReleaseNative()
		{
		}
	}
}
namespace QuaviLix.LaserNet
{
	public partial class CurrencyParser: IDisposable
	{
		public unsafe CurrencyParser(){
			// Same as NumberParser: 8 bytes from Module1.@new, with construction only on a
			// non-null pointer.
			global::Parsers.CurrencyParser* memory = (global::Parsers.CurrencyParser*)Module1.@new(8ul);
			if (memory != null)
			{
				nativeParser = Module1.CurrencyParserConstruct(memory);
			}
		}
		~CurrencyParser()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::Parsers.CurrencyParser* nativeParser;
	}
}
