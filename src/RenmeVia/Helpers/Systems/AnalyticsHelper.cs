/*
 * Builds analytics events as string-keyed dictionaries and passes each one to LogGenericEvent,
 * which writes only the event name through DebugLog, so nothing appears unless DebugMode is true.
 * The typed Log*Action methods add their fixed keys and leave out optional keys that are null or
 * empty. Payment events turn a store's localized price string into a decimal with GetPriceValue,
 * using the currency's number of decimals, and store it negated.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace RenmeVia.Helpers.Systems
{
	public static class AnalyticsHelper
	{
		/// <summary>
		/// Static and off by default; set it to see each event name in the Unity console.
		/// </summary>
		public static bool DebugMode = false;
		
		/// <summary>
		/// ISO 4217 codes whose minor unit has three or four digits; any other code, including
		/// null, gets two in GetPriceValue.
		/// </summary>
		private static string[] ThreeDecimalCurrencies = {"BHD", "IQD", "JOD", "KWD", "LYD", "TND", "OMR"};
		private static string[] FourDecimalCurrencies = {"CLF"};
		
		private static void DebugLog(string log)
		{
			if (DebugMode)
			{
				Debug.Log(log);
			}
		}
		
		public static void LogAppStart()
		{
			DebugLog("AnalyticsHelper: LogAppStart");
		}

		public static void LogAppEnd()
		{
			DebugLog("AnalyticsHelper: LogAppEnd");
		}
		
		public static void LogAppBackground()
		{
			DebugLog("AnalyticsHelper: LogAppBackground");
		}
		
		public static void LogAppForeground()
		{
			DebugLog("AnalyticsHelper: LogAppForeground");
		}

		public static void LogGenericEvent(string eventName, Dictionary<string, object> data = null)
		{
			DebugLog("AnalyticsHelper: LogEvent: " + eventName);
		}
		
		public static void LogPageViewAction(string location, string message = null)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("location", location);

			// Optional values are left out entirely rather than stored as null or empty strings.
			if (!string.IsNullOrEmpty(message))
			{
				data.Add("message", message);
			}

			LogGenericEvent("page_view", data);
		}
		
		public static void LogGameAction(string context, string action, string type = null)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("context", context);
			data.Add("action", action);
			
			if (!string.IsNullOrEmpty(type))
			{
				data.Add("type", type);
			}

			LogGenericEvent("game_action", data);
		}
		
		public static void LogTimingAction(string location, float time)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("location", location);
			// Stored as a string through float.ToString, which follows the current culture's
			// number format.
			data.Add("elapsed_time", time.ToString());

			LogGenericEvent("timing", data);
		}
		
		public static void LogNavigationAction(string from, string button, string to, string targetURL = null)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("from_location", from);
			
			if (!string.IsNullOrEmpty(button))
			{
				data.Add("button_pressed", button);
			}
			
			if (!string.IsNullOrEmpty(to))
			{
				data.Add("to_location", to);
			}
			
			if (!string.IsNullOrEmpty(targetURL))
			{
				data.Add("target_url", targetURL);
			}

			LogGenericEvent("navigation_action", data);
		}
		
		public static void LogAdAction(string playerId, string creative, string placement, string offer, string type)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			
			if (!string.IsNullOrEmpty(playerId))
			{
				data.Add("player_id", playerId);
			}
			
			// creative, placement and type are added even when null; only player_id and offer are
			// optional.
			data.Add("creative", creative);
			data.Add("placement", placement);
			
			if (!string.IsNullOrEmpty(offer))
			{
				data.Add("offer", offer);
			}
			
			data.Add("type", type);
			
			LogGenericEvent("ad_action", data);
		}
		
		public static void LogPaymentAction(string playerId, string currency, string locale, string localPrice,
			string productID, string type, string subType, string context)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			
			if (!string.IsNullOrEmpty(playerId))
			{
				data.Add("player_id", playerId);
			}
			
			data.Add("currency", currency);
			data.Add("locale", locale);
			// Negated, so a price of "4.99" in USD is stored as -4.99.
			data.Add("amount_paid", GetPriceValue(localPrice, currency) * -1);
			
			if (!string.IsNullOrEmpty(type))
			{
				data.Add("type", type);
			}
			
			if (!string.IsNullOrEmpty(subType))
			{
				data.Add("subtype", subType);
			}
			
			if (!string.IsNullOrEmpty(context))
			{
				data.Add("context", context);
			}
			
			LogGenericEvent("payment_action", data);
		}

		/// <summary>
		/// Throws if localizedPrice is null, or if it holds no digits, because the whole part then
		/// reaches decimal.Parse as an empty string.
		/// </summary>
		public static decimal GetPriceValue(string localizedPrice, string currencyCode)
		{
			string wholeNumbers;
			string decimals;

			//Remove non-digit characters
			string value = Regex.Replace(localizedPrice.Replace(',', '.'), "[^0-9.]", string.Empty);

			//Check how many decimals the current currency must have, default is 2
			int offset = 2;
			
			if (Array.IndexOf(ThreeDecimalCurrencies, currencyCode) > -1)
			{
				offset = 3;
			}
			else if (Array.IndexOf(FourDecimalCurrencies, currencyCode) > -1)
			{
				offset = 4;
			}

			int idx = value.LastIndexOf('.');

			// Commas become dots first, so "1.234,56" in EUR arrives here as "1.234.56"; the last
			// dot sits three places from the end, which matches two decimals, giving the whole
			// part "1.234" and the decimals "56".
			if (idx >= 0 && idx == value.Length - (offset + 1))
			{
				//If there are as many numbers after the dot as specified by the offset, divide the number [wholeNumber.decimals]
				wholeNumbers = value.Substring(0, idx);
				decimals = value.Substring(idx + 1);
			} else {
				// With no dot, as in "$5" reduced to "5", the decimal part is zero and the result
				// is 5.
				wholeNumbers = value;
				decimals = "00";
			}   

			// Dots left in the whole part are thousands separators and are dropped, so "1.234"
			// becomes 1234.
			decimal wholeNumberValue = decimal.Parse(wholeNumbers.Replace(".", string.Empty));
			// For KWD "1.500" the offset is 3, so 500 / 1000 adds 0.5 to the whole part 1.
			decimal decimalValue = decimal.Parse(decimals) / (decimal)Math.Pow(10, offset);

			// Rounded to the currency's own number of decimals, so 1.2345 CLF stays 1.2345.
			return decimal.Round(wholeNumberValue + decimalValue, offset);
		}
	}
}
