/*
 * Holds one table column's display state (name, number, collapsed flag and width) as a bindable
 * object that also round-trips through .NET's ISerializable mechanism. Each setter ignores an
 * equal value and otherwise raises a change notification under the property's name. The
 * serialization constructor reads the same four keys that GetObjectData writes, so renaming a key
 * on only one side breaks deserialization.
 */
using System;
using System.Runtime.Serialization;
using BelbeNor;

namespace ModulSolution.Model
{
    [Serializable]
    public class ColumnModel : ViewModelBase, ISerializable
    {
        string _nameColumn;
        public string NameColumn
        {
            get { return _nameColumn; }
            set
            {
                if (_nameColumn == value)
                    return;
                _nameColumn = value;
                RaisePropertyChanged("NameColumn");
            }
        }
        int _number;
        public int Number
        {
            get { return _number; }
            set
            {
                if (_number == value)
                    return;
                _number = value;
                RaisePropertyChanged("Number");
            }
        }

        bool _isCollapse;
        public bool IsCollapse
        {
            get { return _isCollapse;}
            set
            {
                if (_isCollapse == value)
                    return;
                _isCollapse = value;
                RaisePropertyChanged("IsCollapse");
            }
        }


        double _width;

        public double Width
        {
            get { return _width;}
            set
            {
                // This is an exact double comparison, so only an identical width counts as
                // unchanged; 100.0 against 100.0000001 still notifies.
                if (_width == value)
                    return;
                _width = value;
                RaisePropertyChanged("Width");
            }
        }

        /// <summary>
        /// Values are assigned through the setters, so each restored field also raises its
        /// notification; a key absent from the stream makes the getter throw.
        /// </summary>
        public ColumnModel(SerializationInfo info, StreamingContext context)
        {
            NameColumn = info.GetString("NameColumn");
            Number     = info.GetInt32("Number");
            IsCollapse = info.GetBoolean("IsCollapse");
            Width      = info.GetDouble("Width");
        }

        public ColumnModel()
        {
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("NameColumn", NameColumn);
            info.AddValue("Number", Number);
            info.AddValue("IsCollapse", IsCollapse);
            info.AddValue("Width", Width);
        }
    }
   
}
