using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	/// <summary>
	/// The screen stack. HomeScreen and Invalid are roots: going there clears the stack. The stack is
	/// kept in SharedPreferences so a later start resumes it.
	/// </summary>
	public class DicomRouter
	{
		const string ROUTER_KEY = "DICOM_ROUTER";

		static readonly Dictionary<Screens, Type> activities = new Dictionary<Screens, Type>
		{
			{ Screens.Invalid, typeof(LoginActivity) },
			{ Screens.HomeScreen, typeof(HomeActivity) },
			{ Screens.ShipmentReconciliation, typeof(ShipmentReconciliationActivity) },
			{ Screens.Piece, typeof(PieceDetailsActivity) },
			{ Screens.Help, typeof(HelpActivity) },
			{ Screens.ShipmentSummary, typeof(ShipmentSummaryActivity) },
			{ Screens.Confirmation, typeof(ConfirmationActivity) },
		};

		// References are preserved so a transaction both displayed and current, or a piece held by
		// two transactions, comes back as one object.
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto,
			PreserveReferencesHandling = PreserveReferencesHandling.Objects,
			ContractResolver = new PrivateSetterResolver(),
			Converters = { new PieceCollectionConverter() }
		};

		List<NavItem> stack = new List<NavItem>();

		public NavItem Current => stack.LastOrDefault();

		public bool IsEmpty => stack.Count == 0;

		public IViewModel ViewModelForScreen(Screens screen)
		{
			return stack.LastOrDefault(n => n.Screen == screen)?.ViewModel;
		}

		/// <summary>
		/// Going to the item that is already current (a resumed start) only opens its screen.
		/// </summary>
		public void GoTo(NavItem item, bool finishCaller, Activity caller)
		{
			var intent = new Intent(caller, activities[item.Screen]);
			if (item.Screen == Screens.HomeScreen || item.Screen == Screens.Invalid)
			{
				stack.Clear();
				intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
			}
			if (Current != item)
			{
				stack.Add(item);
			}
			Save();
			caller.StartActivity(intent);
			if (finishCaller)
			{
				caller.Finish();
			}
		}

		/// <summary>
		/// Leaves the caller. It pops only when the caller shows the current screen and that is not
		/// HomeScreen; a caller that is the task root (a resumed start) opens the screen below
		/// first.
		/// </summary>
		public void Pop(Activity caller)
		{
			var current = Current;
			if (current.IsNotNull() && current.Screen != Screens.HomeScreen && activities[current.Screen] == caller.GetType())
			{
				stack.RemoveAt(stack.Count - 1);
				Save();
				if (caller.IsTaskRoot && Current.IsNotNull())
				{
					caller.StartActivity(new Intent(caller, activities[Current.Screen]));
				}
			}
			caller.Finish();
		}

		public void Save()
		{
			var saved = stack.Select(n => new NavItem(n.Screen, n.ViewModel is ISerializableViewModel ? n.ViewModel : null)).ToList();
			SharedPreferences.SetString(ROUTER_KEY, JsonConvert.SerializeObject(saved, settings));
		}

		public Task RestoreRouter()
		{
			return Task.Run(() =>
			{
				var json = SharedPreferences.StringForKey(ROUTER_KEY);
				try
				{
					stack = json.IsNull() ? new List<NavItem>() : JsonConvert.DeserializeObject<List<NavItem>>(json, settings);
				}
				catch (JsonException)
				{
					stack = new List<NavItem>();
				}
			});
		}

		/// <summary>
		/// Properties with a private setter, such as ScanTransaction.IsResolved, are restored too.
		/// </summary>
		class PrivateSetterResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Writable |= (member as PropertyInfo)?.SetMethod != null;
				return property;
			}
		}

		/// <summary>
		/// A list is written as an array, which would lose the selected index.
		/// </summary>
		class PieceCollectionConverter : JsonConverter<PieceCollection>
		{
			class SavedPieces
			{
				public int SelectedIndex { get; set; }
				public List<Piece> Pieces { get; set; }
			}

			public override void WriteJson(JsonWriter writer, PieceCollection value, JsonSerializer serializer)
			{
				serializer.Serialize(writer, new SavedPieces { SelectedIndex = value.SelectedIndex, Pieces = value.ToList() });
			}

			public override PieceCollection ReadJson(JsonReader reader, Type objectType, PieceCollection existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				var saved = serializer.Deserialize<SavedPieces>(reader);
				if (saved.IsNull())
				{
					return null;
				}
				var pieces = new PieceCollection();
				pieces.AddRange(saved.Pieces);
				pieces.SetSelected(saved.SelectedIndex);
				return pieces;
			}
		}
	}
}
