using BelbeNor;
using System;
using System.Collections.Generic;

namespace ScriptSolution.Model
{
    /// <summary>
    /// Descriptive metadata only, with no notification or serialization hooks.
    /// </summary>
    public class DescriptionParamStratetgiesModel
    {
        /// <summary>
        /// Версия робота
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Описание робота, про него необходимо написать, какие параметры он использует , что он делает
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Дата публикации версии
        /// </summary>
        public DateTime DateRelease { get; set; }
        /// <summary>
        /// Дата изменения текущей версии, необходимо заполнить при обновлении параметров
        /// </summary>
        public DateTime DateChange { get; set; }
        /// <summary>
        /// Что изменилось в столь версии
        /// </summary>
        public string Change { get; set; }
        /// <summary>
        /// Название робота
        /// </summary>
        public string NameStrategy { get; set; }
        /// <summary>
        /// тип робота 
        /// </summary>
        public EnumStrategy TypeStrategy { get; set; }
        /// <summary>
        /// Автор робота или имя пользователя
        /// </summary>
        public string Author { get; set; }
        /// <summary>
        /// Полное описание робота ссылка
        /// </summary>
        public string LinkFullDescription { get; set; }
        private List<string> _dll;
        /// <summary>
        /// Через какие библиотеки он заимодействует
        /// </summary>
        public List<string> Dll
        {
            // Reading never returns null, but the setter stores whatever it is given, so assigning
            // null is allowed and the next read makes a new empty list.
            get { return _dll ?? (_dll = new List<string>()); }
            set { _dll = value; }
        }   
        /// <summary>
        /// Какой пользователь создал данного робота
        /// </summary>
        public string UserCategory { get; set; }
    }
}
