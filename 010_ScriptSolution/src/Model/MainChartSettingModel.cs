/*
 * Keeps main chart layout settings as a serializable object: a default-collapse flag, the names of
 * added chart panels and the debug panel width. Its setters notify ViewModelBase listeners only
 * when a value changes. The copy and serialization constructors fill it through those setters, and
 * GetObjectData writes the three keys they read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelbeNor;

namespace ScriptSolution.Model
{
	[Serializable]
	public class MainChartSettingModel : ViewModelBase, ISerializable
	{
		#region Fields

		private bool _isDefaultCollapse;

		private List<string> _namesAddChartPanel;

		private int _widthDebugPanel;

		#endregion Fields

		#region Properties

		public bool IsDefaultCollapse
		{
			get => _isDefaultCollapse;
			set
			{
				if(_isDefaultCollapse==value)
					return;
				_isDefaultCollapse = value;
				RaisePropertyChanged("IsDefaultCollapse");
			}
		}

		public List<string> NamesAddChartPanel
		{
			// Lazily creates an empty list, so the getter never returns null and GetObjectData
			// never stores null.
			get => _namesAddChartPanel ?? (_namesAddChartPanel = new List<string>());
			set
			{
				// Compares by reference, so adding a name to the same list raises no notification.
				if(_namesAddChartPanel==value)
					return;
				_namesAddChartPanel = value;
				RaisePropertyChanged("NamesAddChartPanel");
			}
		}

		/// <summary>
		///     ширина самой панели
		/// </summary>
		public int WidthDebugPanel
		{
			get => _widthDebugPanel;
			set
			{
				if(_widthDebugPanel==value)
					return;
				_widthDebugPanel = value;
				RaisePropertyChanged("WidthDebugPanel");
			}
		}

		#endregion Properties

		#region Construct

		public MainChartSettingModel()
		{
		}

		public MainChartSettingModel(MainChartSettingModel setting)
		{
			IsDefaultCollapse = setting.IsDefaultCollapse;
			// Assigns the source's list reference, so both objects share one list. Reading it also
			// creates the source's list if that list was null.
			NamesAddChartPanel = setting.NamesAddChartPanel;
			WidthDebugPanel = setting.WidthDebugPanel;
		}

		public MainChartSettingModel(SerializationInfo info, StreamingContext context)
		{
			IsDefaultCollapse = info.GetBoolean("IsDefaultCollapse");
			WidthDebugPanel = info.GetInt32("WidthDebugPanel");
			NamesAddChartPanel = (List<string>) info.GetValue("NamesAddChartPanel", typeof (List<string>));
		}

		#endregion Construct

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("WidthDebugPanel", WidthDebugPanel);
			info.AddValue("IsDefaultCollapse", IsDefaultCollapse);
			info.AddValue("NamesAddChartPanel", NamesAddChartPanel);
		}

		#endregion
	}
}
