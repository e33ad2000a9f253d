/*
 * A serializable settings object that carries no values: it raises its own PropertyChanged event,
 * and its serialization constructor and GetObjectData are both empty, so saving writes no keys and
 * loading yields an instance with no state.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace

namespace BelbeNor.CommonSettings.Notice
{
    [Serializable]
    public class MessageNotice : INotifyPropertyChanged, ISerializable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public MessageNotice()
        {
        }

        public MessageNotice(SerializationInfo info, StreamingContext context)
        {
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
