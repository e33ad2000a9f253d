/*
 * Holds one deal as a serializable record whose setters raise change notifications through
 * ViewModelBase's RaisePropertyChanged. Each setter ignores an unchanged value: strings, enums and
 * the date are compared with ==, and doubles are compared within CfgBelbeNor.MyEpsilon. The copy
 * constructor and the serialization constructor both fill the object through these setters.
 * GetObjectData writes the same ten keys that the serialization constructor reads.
 */
#region

using System;
using System.Runtime.Serialization;
using BelbeNor;
using BelbeNor.Config;

#endregion

namespace ScriptSolution.Model
{
	/// <summary>
	/// ISerializable plus the (SerializationInfo, StreamingContext) constructor make the formatter
	/// use GetObjectData and that constructor rather than copying fields, so a field added here
	/// must be both written and read there.
	/// </summary>
	[Serializable]
	public class DealsOpenClose : ViewModelBase, ISerializable
	{
		#region Fields

		private EnumDirectionPosition _direction;

		private string _numberDeal;

		private DateTime _dateDeal;

		private string _numberOrderDeal;

		private string _seccodeDeal;

		private EnumOperation _operationDeal;

		private double _priceDeal;

		private double _quantityDeal;

		private double _volumeDeal;

		private string _commentDeal;

		#endregion Fields

		#region Properties

		public EnumDirectionPosition Direction
		{
			get => _direction;
			set
			{
				if(_direction==value)
					return;
				_direction = value;
				RaisePropertyChanged("Direction");
			}
		}

		public string NumberDeal
		{
			get => _numberDeal;
			set
			{
				if(_numberDeal==value)
					return;
				_numberDeal = value;
				RaisePropertyChanged("NumberDeal");
			}
		}

		public DateTime DateDeal
		{
			get => _dateDeal;
			set
			{
				if(_dateDeal==value)
					return;
				_dateDeal = value;
				RaisePropertyChanged("DateDeal");
			}
		}

		public string NumberOrderDeal
		{
			get => _numberOrderDeal;
			set
			{
				if(_numberOrderDeal==value)
					return;
				_numberOrderDeal = value;
				RaisePropertyChanged("NumberOrderDeal");
			}
		}

		public string SeccodeDeal
		{
			get => _seccodeDeal;
			set
			{
				if(_seccodeDeal==value)
					return;
				_seccodeDeal = value;
				RaisePropertyChanged("SeccodeDeal");
			}
		}

		public EnumOperation OperationDeal
		{
			get => _operationDeal;
			set
			{
				if(_operationDeal==value)
					return;
				_operationDeal = value;
				RaisePropertyChanged("OperationDeal");
			}
		}

		public double PriceDeal
		{
			get => _priceDeal;
			set
			{
				// Doubles compare within CfgBelbeNor.MyEpsilon: a change no larger than that
				// epsilon is dropped and raises no notification, so the old value is kept.
				if(!(Math.Abs(_priceDeal-value)>CfgBelbeNor.MyEpsilon))
					return;
				_priceDeal = value;
				RaisePropertyChanged("PriceDeal");
			}
		}

		public double QuantityDeal
		{
			get => _quantityDeal;
			set
			{
				// Same epsilon rule as PriceDeal: assigning the current quantity plus half of
				// MyEpsilon leaves it unchanged and raises nothing.
				if(!(Math.Abs(_quantityDeal-value)>CfgBelbeNor.MyEpsilon))
					return;
				_quantityDeal = value;
				RaisePropertyChanged("QuantityDeal");
			}
		}

		public double VolumeDeal
		{
			get => _volumeDeal;
			set
			{
				if(!(Math.Abs(_volumeDeal-value)>CfgBelbeNor.MyEpsilon))
					return;
				_volumeDeal = value;
				RaisePropertyChanged("VolumeDeal");
			}
		}

		public string CommentDeal
		{
			get => _commentDeal;
			set
			{
				if(_commentDeal==value)
					return;
				_commentDeal = value;
				RaisePropertyChanged("CommentDeal");
			}
		}

		#endregion Properties

		#region  Construct

		public DealsOpenClose()
		{
		}

		/// <summary>
		/// Copies all ten properties through the setters, so a null doc throws
		/// NullReferenceException. The new object starts with every double at 0, so a source double
		/// within MyEpsilon of 0 stays 0 in the copy. A null string from the source leaves the null
		/// field as it is.
		/// </summary>
		public DealsOpenClose(DealsOpenClose doc)
		{
			NumberDeal = doc.NumberDeal;
			DateDeal = doc.DateDeal;
			NumberOrderDeal = doc.NumberOrderDeal;
			SeccodeDeal = doc.SeccodeDeal;
			OperationDeal = doc.OperationDeal;
			PriceDeal = doc.PriceDeal;
			QuantityDeal = doc.QuantityDeal;
			VolumeDeal = doc.VolumeDeal;
			CommentDeal = doc.CommentDeal;
			Direction = doc.Direction;
		}

		/// <summary>
		/// Reads each value by key, so the order of reads does not matter. A key missing from the
		/// stream makes the getter throw SerializationException, and each key string must match the
		/// one in GetObjectData exactly.
		/// </summary>
		public DealsOpenClose(SerializationInfo info, StreamingContext context)
		{
			NumberDeal = info.GetString("NumberDeal");
			DateDeal = info.GetDateTime("DateDeal");
			NumberOrderDeal = info.GetString("NumberOrderDeal");
			SeccodeDeal = info.GetString("SeccodeDeal");
			OperationDeal = (EnumOperation) info.GetValue("OperationDeal", typeof (EnumOperation));
			PriceDeal = info.GetDouble("PriceDeal");
			QuantityDeal = info.GetDouble("QuantityDeal");
			VolumeDeal = info.GetDouble("VolumeDeal");
			CommentDeal = info.GetString("CommentDeal");
			Direction = (EnumDirectionPosition) info.GetValue("Direction", typeof (EnumDirectionPosition));
		}

		#endregion  Construct

		#region  ISerializable Members

		/// <summary>
		/// The enums are stored as objects and read back with GetValue plus a cast, so the enum
		/// types must stay the same for stored data to load.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NumberDeal", NumberDeal);
			info.AddValue("DateDeal", DateDeal);
			info.AddValue("NumberOrderDeal", NumberOrderDeal);
			info.AddValue("SeccodeDeal", SeccodeDeal);
			info.AddValue("OperationDeal", OperationDeal);
			info.AddValue("PriceDeal", PriceDeal);
			info.AddValue("QuantityDeal", QuantityDeal);
			info.AddValue("VolumeDeal", VolumeDeal);
			info.AddValue("CommentDeal", CommentDeal);
			info.AddValue("Direction", Direction);
		}

		#endregion
	}
}
