/*
 * Plain data holders for a regional profile, covering number, currency, date and time formatting
 * settings grouped under RegionalProfile. They are classes with public fields and no logic or
 * validation. A new instance starts with null strings, false flags, zero counts and enums at 0,
 * and callers fill in only what they need.
 */
using System;
using System.ComponentModel;

namespace QuaviLix.LaserNet
{
   public class RegionalNumber
  {
    public System.Boolean UseInOCR;
    public System.String DecimalSymbol;
    public System.String DigitGroupingSymbol;
    public DigitGroupingFormat DigitGrouping;
    public System.String NegativeSignSymbol;
    public NegativeNumberFormat NegativeFormat;
    public System.Boolean DisplayLeadingZeros;
    public RoundingFormat RoundingFormat;
    public System.Int32 NumberOfDecimals;
  }
}
namespace QuaviLix.LaserNet
{
	public class RegionalCurrency
	{
		public String CurrencySymbol;
		public String DecimalSymbol;
		public String DigitGroupingSymbol;
		public DigitGroupingFormat DigitGrouping;
		public String NegativeSignSymbol;
		public NegativeCurrencyFormat NegativeFormat;
		public PositiveCurrencyFormat PositiveFormat;
		public bool DisplayLeadingZeros;
		public RoundingFormat RoundingFormat;
		public int NumberOfDecimals;
	};
}
namespace QuaviLix.LaserNet
{
	public class RegionalDate
	{
		public bool UseInOCR;
		public String ShortFormat;
		public String LongFormat;
		public bool UseShortFormat;
		public String Monday;
		public String Tuesday;
		public String Wednesday;
		public String Thursday;
		public String Friday;
		public String Saturday;
		public String Sunday;
		public String January;
		public String February;
		public String March;
		public String April;
		public String May;
		public String June;
		public String July;
		public String August;
		public String September;
		public String October;
		public String November;
		public String December;
	};
}
namespace QuaviLix.LaserNet
{
	public class RegionalTime
	{
		public String TimeFormat;
		public String TimeSeparator;
		public String DefaultTimeSeparator;
		public bool TimeSeparatorInvisible;
		public String AMSymbol;
		public String PMSymbol;
	};
}
namespace QuaviLix.LaserNet
{
	/// <summary>
	/// Number, Currency, Date and Time are references that start null.
	/// JobModule.CreateInhouseRegionalProfile fills all four.
	/// </summary>
	public class RegionalProfile
	{
		public String Guid;
		public bool IsInhouse;
		public bool IsDefault;
		public bool UseInOCRDesigner;
		public String Name;
		public String Description;
		public RegionalNumber Number;
		public RegionalCurrency Currency;
		public RegionalDate Date;
		public RegionalTime Time;
	}
}
