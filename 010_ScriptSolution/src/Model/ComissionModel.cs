/*
 * Holds the commission settings for one class code and symbol as a bindable model. Each property
 * setter stores a new value and raises a change notification through RaisePropertyChanged only
 * when the value really differs. The copy constructor and the deserialization constructor both
 * assign through these setters. GetObjectData writes the same nine values under their property
 * names, which the serialization constructor reads back.
 */
using System;
using System.Runtime.Serialization;

using BelbeNor;
using BelbeNor.Config;

namespace ScriptSolution.Model;

[Serializable]
public class ComissionModel : ViewModelBase, ISerializable
{
    private string _classCode;
    private string _symbol;
    private EnumComission _typeComis;
    private double _comission;
    private int _accuracy;
    private string _addComission;
    private EnumComission _maxTypeComis;
    private double _maxComis;
    private double _minComis;

    public int Accuracy
    {
        get => _accuracy;
        set
        {
            // Compares the int through Math.Abs against the shared epsilon, so a difference counts
            // as a change only when it is larger than CfgBelbeNor.MyEpsilon.
            if (Math.Abs(_accuracy - value) > CfgBelbeNor.MyEpsilon)
            {
                _accuracy = value;
                RaisePropertyChanged(nameof(Accuracy));
            }
        }
    }

    public string AddComission
    {
        get => _addComission;
        set
        {
            if (_addComission != value)
            {
                _addComission = value;
                RaisePropertyChanged(nameof(AddComission));
            }
        }
    }

    public string ClassCode
    {
        get => _classCode;
        set
        {
            if (_classCode != value)
            {
                _classCode = value;
                RaisePropertyChanged(nameof(ClassCode));
            }
        }
    }

    public string Symbol
    {
        get => _symbol;
        set
        {
            if (_symbol != value)
            {
                _symbol = value;
                RaisePropertyChanged(nameof(Symbol));
            }
        }
    }

    public EnumComission TypeComis
    {
        get => _typeComis;
        set
        {
            if (_typeComis != value)
            {
                _typeComis = value;
                RaisePropertyChanged(nameof(TypeComis));
            }
        }
    }

    public double Comission
    {
        get => _comission;
        set
        {
            // A difference at or below CfgBelbeNor.MyEpsilon is ignored: the old value stays and
            // no notification is raised.
            if (Math.Abs(_comission - value) > CfgBelbeNor.MyEpsilon)
            {
                _comission = value;
                RaisePropertyChanged(nameof(Comission));
            }
        }
    }

    public EnumComission MaxTypeComis
    {
        get => _maxTypeComis;
        set
        {
            if (_maxTypeComis != value)
            {
                _maxTypeComis = value;
                RaisePropertyChanged(nameof(MaxTypeComis));
            }
        }
    }

    public double MaxComis
    {
        get => _maxComis;
        set
        {
            // Uses a fixed tolerance of 0.0000001 instead of CfgBelbeNor.MyEpsilon. For example,
            // going from 1.0 to 1.00000005 differs by 5e-8, so the setter keeps 1.0 and stays
            // silent.
            if (Math.Abs(_maxComis - value) > 0.0000001)
            {
                _maxComis = value;
                RaisePropertyChanged(nameof(MaxComis));
            }
        }
    }

    public double MinComis
    {
        get => _minComis;
        set
        {
            if (Math.Abs(_minComis - value) > 0.0000001)
            {
                _minComis = value;
                RaisePropertyChanged(nameof(MinComis));
            }
        }
    }

    /// <summary>
    /// Keys come from nameof, so renaming a property changes its key and stops data stored under
    /// the old name from being found. The enums are added as boxed values and read back by type.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(nameof(ClassCode), ClassCode);
        info.AddValue(nameof(Symbol), Symbol);
        info.AddValue(nameof(TypeComis), TypeComis);
        info.AddValue(nameof(Comission), Comission);
        info.AddValue(nameof(AddComission), AddComission);
        info.AddValue(nameof(Accuracy), Accuracy);
        info.AddValue(nameof(MaxTypeComis), MaxTypeComis);
        info.AddValue(nameof(MaxComis), MaxComis);
        info.AddValue(nameof(MinComis), MinComis);
    }

    public ComissionModel()
    {
    }

    /// <summary>
    /// Assigns through the public setters, so notifications fire on the new object for each value
    /// that differs from its default. A null argument throws a NullReferenceException on the first
    /// access.
    /// </summary>
    public ComissionModel(ComissionModel com)
    {
        ClassCode = com.ClassCode;
        Symbol = com.Symbol;
        TypeComis = com.TypeComis;
        Comission = com.Comission;
        AddComission = com.AddComission;
        Accuracy = com.Accuracy;
        MaxTypeComis = com.MaxTypeComis;
        MaxComis = com.MaxComis;
        MinComis = com.MinComis;
    }

    /// <summary>
    /// Reads every key that GetObjectData writes. GetDouble, GetInt32 and GetValue throw a
    /// SerializationException if a key is absent, so all nine entries must be present in the stored
    /// data.
    /// </summary>
    public ComissionModel(SerializationInfo info, StreamingContext context)
    {
        ClassCode = info.GetString(nameof(ClassCode));
        Symbol = info.GetString(nameof(Symbol));
        TypeComis = (EnumComission)info.GetValue(nameof(TypeComis), typeof(EnumComission));
        Comission = info.GetDouble(nameof(Comission));
        AddComission = info.GetString(nameof(AddComission));
        Accuracy = info.GetInt32(nameof(Accuracy));
        MaxTypeComis = (EnumComission)info.GetValue(nameof(MaxTypeComis), typeof(EnumComission));
        MaxComis = info.GetDouble(nameof(MaxComis));
        MinComis = info.GetDouble(nameof(MinComis));
    }
}
