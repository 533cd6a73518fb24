/*
 * Gives derived classes dictionary-backed property storage with change notification: property
 * getters call GetValue and setters call SetValue, passing the caller's member name as the key. At
 * construction, reflection over the runtime type caches each public property's default value,
 * reset links, reset exclusion and ToString settings in propertyDetailStore. Values live in
 * propertyValues only once they have been set, so a read of a never-set property falls back to the
 * cached default and raises PropertyValueGet. Writes flow through PropertyValueSet, which can
 * rewrite or cancel them, and then through PropertyChanged and PropertyValueChanged. ToString,
 * Equals and GetHashCode walk the same cached property list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace VALSALOR.Tools
{
    public abstract class PropertyChangedNotifyingBase : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds only values written through SetValue, keyed by property name. A missing key means
        /// "never set", which GetValue treats differently from a stored value equal to the default.
        /// </summary>
        private readonly Dictionary<string, object> propertyValues;
        /// <summary>
        /// A DateTime DefaultValueAttribute equal to one of these three strings is replaced by
        /// today, yesterday or tomorrow when the defaults are read at construction.
        /// </summary>
        protected const string DefaultDateValueToday = "1900-01-01T00:00:00";
        protected const string DefaultDateValueYesterday = "1899-12-31T00:00:00";
        protected const string DefaultDateValueTomorrow = "1900-01-02T00:00:00";

        /// <summary>
        /// One entry per public instance property of the runtime type, filled once by
        /// InitializePropertyDetails. Enumeration of this dictionary drives reset-all, ToString,
        /// Equals, GetHashCode and RaisePropertyChangedForAllProprties.
        /// </summary>
        private readonly Dictionary<string, PropertyDetails> propertyDetailStore;

        /// <summary>
        /// The property list is built here, before any derived constructor body runs. It reflects
        /// over GetType(), so the derived type's properties are included.
        /// </summary>
        protected PropertyChangedNotifyingBase() : base()
        {
            this.propertyValues = new Dictionary<string, object>();
            this.propertyDetailStore = new Dictionary<string, PropertyDetails>();
            InitializePropertyDetails();
        }

        /// <summary>
        /// Shorthand that reads the property converted to string. Equals and GetHashCode use this
        /// overload, so they compare and hash string forms of the values.
        /// </summary>
        protected string GetValue([CallerMemberName] string propertyName = "")
        {
            return GetValue<string>(propertyName);
        }

        /// <summary>
        /// The property default is computed first so that it is ready as the fallback for a
        /// property that has never been set.
        /// </summary>
        protected TValue GetValue<TValue>([CallerMemberName] string propertyName = "")
        {
            object oValue = null;
            var newValue = this.GetDefaultValue<TValue>(propertyName);
            // Stored values are converted to TValue and returned without raising PropertyValueGet;
            // only unstored properties go through the get event.
            if (propertyValues.TryGetValue(propertyName, out oValue))
            {
                var t = typeof(TValue);
                if (t.IsEnum)
                {
                    return (TValue)Enum.ToObject(t, oValue);
                }
                else if (JF_Tools.CTypeTry<TValue>(oValue, ref newValue))
                {
                    return newValue;
                }
                else
                {
                    // Last conversion attempt after the enum path and JF_Tools.CTypeTry have not
                    // produced a value.
                    try
                    {
                        return (TValue)(Convert.ChangeType(oValue, t));
                    }
                    catch (Exception)
                    {
                        // A failed conversion yields default(TValue), not the property's declared
                        // default: for example, an int property holding an unconvertible value
                        // reads as 0 even if its DefaultValueAttribute says 5.
                        return default(TValue);
                    }
                }
            }
            else
            {
                // Never-set property: handlers of PropertyValueGet may replace the default before
                // it is converted to TValue. Nothing is stored, so the event fires again on every
                // such read.
                object value = newValue;
                this.OnPropertyValueGet(propertyName, ref value);
                return Conversions.ToGenericParameter<TValue>(value);
            }
        }

        /// <summary>
        /// Pass forcePropertyChangedEvent to notify even when the value did not change.
        /// propertyName is filled by the compiler when this is called from a property setter.
        /// </summary>
        protected void SetValue(object newValue, bool forcePropertyChangedEvent = false, [CallerMemberName] string propertyName = "")
        {
            object oldValue;

            // A never-set property compares against its default. An unknown name gets a zeroed
            // PropertyDetails, so its old value is null.
            if (!this.propertyValues.TryGetValue(propertyName, out oldValue))
            {
                var pd = GetPropertyDetails(propertyName);
                oldValue = pd.DefaultValue;
            }

            bool cancelSet = false;
            // Handlers may substitute newValue or cancel the write. On cancel nothing is stored
            // and no change event is raised.
            this.OnPropertyValueSet(propertyName, oldValue, ref newValue, ref cancelSet);

            if (cancelSet)
            {
                return;
            }

            // The value is stored even when it equals the old one, so the property stops counting
            // as never set from then on.
            this.PropertyValueAddOrUpdate(propertyName, newValue);
            // Example: old 3, new 3, not forced gives no event; old 3, new 4 raises
            // PropertyChanged and PropertyValueChanged with 3 and 4.
            if (!object.Equals(oldValue, newValue) | forcePropertyChangedEvent)
            {
                this.OnPropertyValueChanged(propertyName, oldValue, newValue, forcePropertyChangedEvent);
            }
        }
        #region propertyDatailstuff

        /// <summary>
        /// Per-property data captured at construction. It is a struct, so TryGetValue hands out
        /// copies, but ResetAlsoPropertyNames still refers to the same shared list.
        /// </summary>
        struct PropertyDetails
        {
            private System.Reflection.PropertyInfo _PropertyInfo;

            public System.Reflection.PropertyInfo PropertyInfo
            {
                get
                {
                    return _PropertyInfo;
                }

                set
                {
                    _PropertyInfo = value;
                }
            }

            private object _DefaultValue;

            public object DefaultValue
            {
                get
                {
                    return _DefaultValue;
                }

                set
                {
                    _DefaultValue = value;
                }
            }

            private List<string> _ResetAlsoPropertyNames;

            public List<string> ResetAlsoPropertyNames
            {
                get
                {
                    return _ResetAlsoPropertyNames;
                }

                set
                {
                    _ResetAlsoPropertyNames = value;
                }
            }

            private bool _ExcludeFromResetAll;

            public bool ExcludeFromResetAll
            {
                get
                {
                    return _ExcludeFromResetAll;
                }

                set
                {
                    _ExcludeFromResetAll = value;
                }
            }

            private ToStringSettingsAttribute _ToStringSettings;

            public ToStringSettingsAttribute ToStringSettings
            {
                get
                {
                    return _ToStringSettings;
                }

                set
                {
                    _ToStringSettings = value;
                }
            }
        }
        /// <summary>
        /// Marker read by GetExcludeFromResetAllFromPropertyAttribute. It only keeps the property
        /// out of ResetAllPropertiesToDefafaultValue; ResetPropertyToDefaultValue and reset
        /// cascades still reset it.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
        protected class ExcludeFromResetToDefaultValueAttribute : Attribute
        {

        }

        /// <summary>
        /// Can be applied several times to one property. Each named property is reset, recursively,
        /// after this one is reset through ResetPropertyToDefaultValue.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
        protected class ResetAlsoAttribute : Attribute
        {
            public ResetAlsoAttribute(string propertyName_p)
            {
                PropertyName = propertyName_p;
            }

            private string _PropertyName;

            public string PropertyName
            {
                get
                {
                    return _PropertyName;
                }

                set
                {
                    _PropertyName = value;
                }
            }
        }

        /// <summary>
        /// Attribute details for how properties are formatted when using the ToString method
        /// </summary>
        /// <remarks></remarks>
        public sealed class ToStringSettingsAttribute : Attribute
        {

            private string _Label;

            private bool _IncludeDefaultValue;

            private bool _Exclude;

            private int _MaxValueStringLength;

            /// <summary>
            /// Also used as the settings of any property that carries no ToStringSettingsAttribute:
            /// shown under its own name, hidden when equal to its default, value cut to 10
            /// characters.
            /// </summary>
            public ToStringSettingsAttribute()
            {
                IncludeDefaultValue = false;
                Exclude = false;
                MaxValueStringLength = 10;
                Label = null;
            }

            /// <summary>
            /// Label stays null here, so ToString uses the property name as the label.
            /// </summary>
            public ToStringSettingsAttribute(bool exclude, bool includeDefaultValue = false)
            {
                IncludeDefaultValue = false;
                Exclude = false;
                MaxValueStringLength = 10;
                Exclude = exclude;
                IncludeDefaultValue = includeDefaultValue;
            }

            /// <summary>
            /// An empty label makes ToString print the value alone, with no "name=" prefix.
            /// </summary>
            public ToStringSettingsAttribute(string label, bool exclude = false, bool includeDefaultValue = false)
            {
                IncludeDefaultValue = false;
                Exclude = false;
                MaxValueStringLength = 10;
                Label = label;
                Exclude = exclude;
                IncludeDefaultValue = includeDefaultValue;
            }

            /// <summary>
            /// Label which appears before the property value in the ToString representation
            /// </summary>
            public string Label
            {
                get
                {
                    return _Label;
                }

                set
                {
                    _Label = value;
                }
            }

            /// <summary>
            /// When true attribute will show in the ToString method even when its value is the same as the classes default value
            /// </summary>
            public bool IncludeDefaultValue
            {
                get
                {
                    return _IncludeDefaultValue;
                }

                set
                {
                    _IncludeDefaultValue = value;
                }
            }

            /// <summary>
            /// When true attribute will not show in the ToString method
            /// </summary>
            public bool Exclude
            {
                get
                {
                    return _Exclude;
                }

                set
                {
                    _Exclude = value;
                }
            }

            /// <summary>
            /// Characters returned from value.string.length when its value is greater than MaxValueStringLength
            /// </summary>
            public int MaxValueStringLength
            {
                get
                {
                    return _MaxValueStringLength;
                }

                set
                {
                    _MaxValueStringLength = value;
                }
            }
        }
        /// <summary>
        /// Clears and rebuilds the whole cache, so default values such as today's date are fixed at
        /// the moment the object is constructed.
        /// </summary>
        private void InitializePropertyDetails()
        {
            this.propertyDetailStore.Clear();

            // Returns the public instance properties, inherited ones included, of the most derived
            // type.
            System.Reflection.PropertyInfo[] propertyInfos = this.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty);

            foreach (System.Reflection.PropertyInfo propertyInfo in propertyInfos)
            {
                var defaultValue = GetDefaultValueFromPropertyAttribute(propertyInfo);
                var resetAlsoPropertyNames = new List<string>(GetResetAlsoPropertyNames(propertyInfo));
                var excludeFromResetAll = GetExcludeFromResetAllFromPropertyAttribute(propertyInfo);
                var toStringSettings = GetToStringSettingsFromPropertyAttribute(propertyInfo);

                // Dictionary.Add throws if two returned properties share a name.
                this.propertyDetailStore.Add(propertyInfo.Name, new PropertyDetails()
                {
                    PropertyInfo = propertyInfo,
                    DefaultValue = defaultValue,
                    ResetAlsoPropertyNames = resetAlsoPropertyNames,
                    ExcludeFromResetAll = excludeFromResetAll,
                    ToStringSettings = toStringSettings
                });
            }
        }
        /// <summary>
        /// Resolves the initial value of a property: its first DefaultValueAttribute converted to
        /// the property type, otherwise a type-based fallback. The result is cached and used by
        /// GetValue, SetValue, the resets and ToString.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private object GetDefaultValueFromPropertyAttribute(System.Reflection.PropertyInfo propertyInfo)
        {
            object[] attrs = propertyInfo.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
            if (attrs.Length > 0)
            {
                System.ComponentModel.DefaultValueAttribute dvAttr = default(System.ComponentModel.DefaultValueAttribute);
                if (JF_Tools.CTypeTry<System.ComponentModel.DefaultValueAttribute>(attrs[0], ref dvAttr))
                {
                    // Only a DateTime property whose attribute value is already a DateTime takes
                    // this path. Other attribute values on DateTime properties go through
                    // Convert.ChangeType below.
                    if (propertyInfo.PropertyType == typeof(DateTime) & (dvAttr.Value is DateTime))
                    {
                        //need to handle date values slightly different as cannot declare
                        //when to get system date value from this attribute
                        //so using strings and converting it and using date formatting
                        var tmp = Conversions.ToDate(dvAttr.Value);
                        // Exact comparison with the sentinels: an attribute holding
                        // DefaultDateValueYesterday's instant becomes DateTime.Today.AddDays(-1);
                        // any other date is returned unchanged.
                        switch (DateTime.Compare(tmp, Conversions.ToDate(PropertyChangedNotifyingBase.DefaultDateValueToday)))
                        {
                            case 0:
                                {
                                    return DateTime.Today;
                                }

                            default:
                                {
                                    if (DateTime.Compare(tmp, Conversions.ToDate(PropertyChangedNotifyingBase.DefaultDateValueYesterday)) == 0)
                                    {
                                        return DateTime.Today.AddDays(-1d);
                                    }
                                    else if (DateTime.Compare(tmp, Conversions.ToDate(PropertyChangedNotifyingBase.DefaultDateValueTomorrow)) == 0)
                                    {
                                        return DateTime.Today.AddDays(1d);
                                    }
                                    else
                                    {
                                        return tmp;
                                    }
                                }
                        }
                    }
                    else
                    {
                        // Enums go through Enum.ToObject, so an integer attribute value maps onto
                        // the enum member with that underlying value.
                        try
                        {
                            if (propertyInfo.PropertyType.IsEnum)
                            {
                                return Enum.ToObject(propertyInfo.PropertyType, (dvAttr.Value));
                            }
                            else
                            {
                                return Convert.ChangeType((dvAttr.Value), propertyInfo.PropertyType);
                            }
                        }
                        catch (Exception)
                        {
                            // When conversion throws, the attribute value is kept in its original
                            // type, so later comparisons against it use that type.
                            return dvAttr.Value;
                        }
                    }
                }
            }
            // Without a usable attribute: enums take the first element of Enum.GetValues, and
            // primitives take their zero value through Activator, such as 0 for int or false for
            // bool.
            if (propertyInfo.PropertyType.IsEnum)
            {
                return Enum.GetValues(propertyInfo.PropertyType).GetValue(0);
            }
            else if (propertyInfo.PropertyType.IsPrimitive)
            {
                return Activator.CreateInstance(propertyInfo.PropertyType);
            }
            // Non-primitive types such as string, DateTime and decimal fall back to null here.
            return null;
        }
        /// <summary>
        /// True when the property declares ExcludeFromResetToDefaultValueAttribute at all; the
        /// attribute has no settings.
        /// </summary>
        private bool GetExcludeFromResetAllFromPropertyAttribute(System.Reflection.PropertyInfo propertyInfo)
        {
            object[] attrs = propertyInfo.GetCustomAttributes(typeof(ExcludeFromResetToDefaultValueAttribute), false);
            return (attrs.Length > 0);
        }
        /// <summary>
        /// Lazy iterator, turned into a list at once by InitializePropertyDetails. A property
        /// without ResetAlso attributes gets an empty list, never null.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private IEnumerable<string> GetResetAlsoPropertyNames(System.Reflection.PropertyInfo propertyInfo)
        {
            object[] attrs = propertyInfo.GetCustomAttributes(typeof(ResetAlsoAttribute), false);
            foreach (ResetAlsoAttribute attr in attrs)
            {
                yield return attr.PropertyName;
            }
        }
        /// <summary>
        /// Always returns an instance, so cached ToStringSettings are never null and ToString can
        /// read them without checks.
        /// </summary>
        private ToStringSettingsAttribute GetToStringSettingsFromPropertyAttribute(System.Reflection.PropertyInfo propertyInfo)
        {
            object[] attrs = propertyInfo.GetCustomAttributes(typeof(ToStringSettingsAttribute), false);
            if (attrs.Length > 0)
            {
                return (ToStringSettingsAttribute)attrs[0];
            }
            else
            {
                return new ToStringSettingsAttribute();
            }
        }

        /// <summary>
        /// A name missing from the cache yields default(TValue); otherwise the result of
        /// JF_Tools.CTypeTryDefault on the cached default is returned.
        /// </summary>
        protected TValue GetDefaultValue<TValue>(string propertyName)
        {
            var newValue = default(TValue);
            PropertyDetails pd = default(PropertyDetails);
            if (this.propertyDetailStore.TryGetValue(propertyName, out pd))
            {
                var oValue = pd.DefaultValue;
                return JF_Tools.CTypeTryDefault<TValue>(oValue, ref newValue);
            }
            return newValue;
        }
        /// <summary>
        /// Returns a zero-initialised struct for unknown names: null PropertyInfo, DefaultValue,
        /// list and settings, and ExcludeFromResetAll false.
        /// </summary>
        private PropertyDetails GetPropertyDetails(string propertyName)
        {
            if (propertyDetailStore.ContainsKey(propertyName))
            {
                return propertyDetailStore[propertyName];
            }
            else
            {
                PropertyDetails ret = new PropertyDetails();
                return ret;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Raised only when a property that has never been set is read, so handlers can supply a
        /// computed default.
        /// </summary>
        public delegate void PropertyValueGetEventHandler(object sender, ValueGetEventArgs e);
        private PropertyValueGetEventHandler PropertyValueGetEvent;
        public event PropertyValueGetEventHandler PropertyValueGet
        {
            // Synchronized instance methods lock on the object itself while combining or removing
            // handlers; raising the event reads the field without that lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PropertyValueGetEvent = (PropertyValueGetEventHandler)System.Delegate.Combine(PropertyValueGetEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PropertyValueGetEvent = (PropertyValueGetEventHandler)System.Delegate.Remove(PropertyValueGetEvent, value);
            }
        }
        /// <summary>
        /// After handlers run, only Value is read back; the inherited Cancel flag is not consulted
        /// by OnPropertyValueGet.
        /// </summary>
        public class ValueGetEventArgs : System.ComponentModel.CancelEventArgs
        {

            private string _PropertyName;
            private object _Value;

            public ValueGetEventArgs() : base()
            {
            }

            public string PropertyName
            {
                get
                {
                    return _PropertyName;
                }

                set
                {
                    _PropertyName = value;
                }
            }

            public object Value
            {
                get
                {
                    return _Value;
                }

                set
                {
                    _Value = value;
                }
            }
        }
        /// <summary>
        /// Every handler shares one args object, so each sees the Value left by the previous
        /// handler and the last assignment wins. Without handlers the value passes through
        /// untouched.
        /// </summary>
        protected virtual void OnPropertyValueGet(string propertyName, ref object value)
        {
            if (PropertyValueGetEvent is object)
            {
                var e = new ValueGetEventArgs();
                e.PropertyName = propertyName;
                e.Value = value;
                PropertyValueGetEvent?.Invoke(this, e);
                value = e.Value;
            }
        }

        /// <summary>
        /// Raised by SetValue before the value is stored, giving handlers the old value, the
        /// proposed value and the chance to cancel.
        /// </summary>
        public delegate void PropertyValueSetEventHandler(object sender, ValueSetEventArgs e);
        private PropertyValueSetEventHandler PropertyValueSetEvent;
        public event PropertyValueSetEventHandler PropertyValueSet
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PropertyValueSetEvent = (PropertyValueSetEventHandler)System.Delegate.Combine(PropertyValueSetEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PropertyValueSetEvent = (PropertyValueSetEventHandler)System.Delegate.Remove(PropertyValueSetEvent, value);
            }
        }
        /// <summary>
        /// OldValue is the stored value or, for a never-set property, its cached default.
        /// </summary>
        public class ValueSetEventArgs : System.ComponentModel.CancelEventArgs
        {

            private string _PropertyName;
            private object _OldValue;
            private object _NewValue;

            public ValueSetEventArgs() : base()
            {
            }

            public string PropertyName
            {
                get
                {
                    return _PropertyName;
                }

                set
                {
                    _PropertyName = value;
                }
            }

            public object OldValue
            {
                get
                {
                    return _OldValue;
                }

                set
                {
                    _OldValue = value;
                }
            }

            public object NewValue
            {
                get
                {
                    return _NewValue;
                }

                set
                {
                    _NewValue = value;
                }
            }
        }
        /// <summary>
        /// Both NewValue and Cancel are copied back to the caller. With no subscribers, newValue
        /// and cancelSet are left unchanged.
        /// </summary>
        protected virtual void OnPropertyValueSet(string propertyName, object oldValue, ref object newValue, ref bool cancelSet)
        {
            if ((this.PropertyValueSetEvent is object))
            {
                var e = new ValueSetEventArgs();
                e.PropertyName = propertyName;
                e.OldValue = oldValue;
                e.NewValue = newValue;
                this.PropertyValueSetEvent?.Invoke(this, e);
                newValue = e.NewValue;
                cancelSet = e.Cancel;
            }
        }
        /// <summary>
        /// Forces both change events for every cached property, passing the current value as both
        /// old and new. Reading unset properties this way can raise PropertyValueGet.
        /// </summary>
        public void RaisePropertyChangedForAllProprties()
        {
            foreach (var kvp in this.propertyDetailStore)
            {
                var propName = kvp.Key;
                var propValue = this.GetValue<object>(propName);
                OnPropertyValueChanged(propName, propValue, propValue, true);
            }
        }
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        private PropertyValueChangedEventHandler PropertyValueChangedEvent;
        /// <summary>
        /// Handler type for PropertyValueChanged, which carries old and new values in addition to
        /// what PropertyChanged provides.
        /// </summary>
        public delegate void PropertyValueChangedEventHandler(object sender, PropertyValueChangedEventArgs e);
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PropertyChangedEvent = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(PropertyChangedEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PropertyChangedEvent = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(PropertyChangedEvent, value);
            }
        }
        public event PropertyValueChangedEventHandler PropertyValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PropertyValueChangedEvent = (PropertyValueChangedEventHandler)System.Delegate.Combine(PropertyValueChangedEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PropertyValueChangedEvent = (PropertyValueChangedEventHandler)System.Delegate.Remove(PropertyValueChangedEvent, value);
            }
        }

        /// <summary>
        /// Derives from PropertyChangedEventArgs, so its PropertyName comes from the base class.
        /// </summary>
        public class PropertyValueChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
        {
            private object _OldValue;
            private object _NewValue;

            public PropertyValueChangedEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName)
            {
                this.OldValue = oldValue;
                this.NewValue = newValue;
            }

            public object OldValue
            {
                get
                {
                    return _OldValue;
                }

                set
                {
                    _OldValue = value;
                }
            }

            public object NewValue
            {
                get
                {
                    return _NewValue;
                }

                set
                {
                    _NewValue = value;
                }
            }
        }
        /// <summary>
        /// Raise INotifyPropertyChanged.PropertyChanged Event and/or PropertyValueChanged when it has been called for a property which has changed.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="raiseEvenIfValueNotChanged"></param>
        /// <remarks></remarks>
        protected void OnPropertyValueChanged(string propertyName, object oldValue, object newValue, bool raiseEvenIfValueNotChanged = false)
        {
            // The equality test uses object.Equals, so boxed values such as 5 and 5 count as equal
            // while values of different types, such as int 5 and long 5, do not.
            var valuesAreEqual = object.Equals(oldValue, newValue);

            if (((!raiseEvenIfValueNotChanged) & valuesAreEqual))
            {
                return;
            }

            // PropertyChanged is raised before PropertyValueChanged, each only when it has
            // subscribers.
            if (PropertyChangedEvent is object)
            {
                var e = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
                PropertyChangedEvent?.Invoke(this, e);
            }
            if (PropertyValueChangedEvent is object)
            {
                var e = new PropertyValueChangedEventArgs(propertyName, oldValue, newValue);
                PropertyValueChangedEvent?.Invoke(this, e);
            }
        }
        #endregion

        #region propertyValue Storage

        /// <summary>
        /// Insert or overwrite; the value is kept as given, with no conversion to the property
        /// type.
        /// </summary>
        private void PropertyValueAddOrUpdate(string propertyName, object value)
        {
            if ((this.propertyValues.ContainsKey(propertyName)))
            {
                this.propertyValues[propertyName] = value;
            }
            else
            {
                this.propertyValues.Add(propertyName, value);
            }
        }
        /// <summary>
        /// to provide Reset all GUI items feature
        /// </summary>
        /// <param name="propertyName"></param>
        /// <remarks></remarks>
        public void ResetPropertyToDefaultValue(string propertyName)
        {
            // Unknown names are ignored. The default is written with a forced change event, so
            // listeners are notified even if the value already equals the default.
            var propertyDetals = new PropertyDetails();
            if (this.propertyDetailStore.TryGetValue(propertyName, out propertyDetals))
            {
                this.SetValue(propertyDetals.DefaultValue, true, propertyName);

                // Linked properties are reset after this one, and their own links are followed in
                // turn.
                foreach (string updatedPropertyName in propertyDetals.ResetAlsoPropertyNames)
                {
                    this.ResetPropertyToDefaultValue(updatedPropertyName);
                }
            }
        }
        /// <summary>
        /// Set all properties to the default value. Except for properties flagged with the ExcludeFromResetToDefaultValue attribute.
        /// </summary>
        public void ResetAllPropertiesToDefafaultValue()
        {
            // ResetAlso links are not followed here; every property not marked for exclusion is
            // reset directly, each with a forced change event.
            foreach (var kvp in this.propertyDetailStore)
            {
                var pd = kvp.Value;
                if (!pd.ExcludeFromResetAll)
                {
                    this.SetValue(kvp.Value.DefaultValue, true, kvp.Key);
                }
            }
        }

        #endregion

        #region helper ToString, GetHashCode and Equals

        /// <summary>
        /// Omits properties whose values equal their defaults unless their attribute sets
        /// IncludeDefaultValue.
        /// </summary>
        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Builds "label=value" pairs joined by "; " in the order propertyDetailStore enumerates.
        /// Example: a string Code holding "ABCDEFGHIJKL" with default settings, plus a bool Active
        /// set to true, gives "Code=ABCDEFGHIJ; Active".
        /// </summary>
        public string ToString(bool includePropertiesWithDefaultValues)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var kvp in this.propertyDetailStore)
            {
                var propName = kvp.Key;
                var pd = kvp.Value;
                var attr = pd.ToStringSettings;

                if (attr.Exclude)
                {
                    continue;
                }

                // A null label falls back to the property name; an empty label is kept and handled
                // further down.
                string label = attr.Label == null ? propName : attr.Label;
                var propValue = this.GetValue<object>(propName);

                // Default filtering applies only when both the attribute and the caller leave
                // default values out; the comparison uses the cached default through
                // object.Equals.
                if (!attr.IncludeDefaultValue & !includePropertiesWithDefaultValues)
                {
                    if (object.Equals(propValue, pd.DefaultValue))
                    {
                        continue;
                    }
                }

                if (sb.Length > 0)
                {
                    sb.Append("; ");
                }
                // A bool property shows only its label, whatever its value. Under default
                // filtering a false bool with default false is not listed at all.
                if (kvp.Value.PropertyInfo.PropertyType == typeof(bool))
                {
                    sb.Append(label);
                }
                else
                {
                    string valueString = string.Format("{0}",propValue);
                    // Values longer than MaxValueStringLength keep only their leading characters,
                    // such as 10 of 12 in the Code example above.
                    if (valueString.Length > attr.MaxValueStringLength)
                    {
                        valueString = Strings.Left(valueString, attr.MaxValueStringLength);
                    }

                    if (!string.IsNullOrEmpty(label))
                    {
                        sb.AppendFormat("{0}={1}",label , valueString);
                    }
                    else
                    {
                        sb.AppendFormat("{0}",valueString);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Compares the string form of every property known to this instance. Names the other
        /// instance lacks resolve to its defaults, so instances of different derived types can
        /// compare equal.
        /// </summary>
        protected bool Equals(PropertyChangedNotifyingBase other)
        {
            foreach (var kvp in this.propertyDetailStore)
            {
                var propName = kvp.Key;

                // Uses the string overload, so two values with the same text compare equal even if
                // they have different types.
                var thisValue = this.GetValue(propName);
                var otherValue = other.GetValue(propName);

                if ((thisValue is null && otherValue is null))
                {
                    continue;
                }
                if (!object.Equals(thisValue, otherValue))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles null, reference identity and non-PropertyChangedNotifyingBase arguments before
        /// comparing property by property.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            PropertyChangedNotifyingBase other = obj as PropertyChangedNotifyingBase;

            if ((other is null))
            {
                return false;
            }
            if (Equals(other) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Folds the string hash of each non-null property value in propertyDetailStore order, so
        /// the result changes whenever a property value changes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCodeTotal = 0;
                foreach (var kvp in this.propertyDetailStore)
                {
                    var propName = kvp.Key;

                    var myValue = this.GetValue(propName);
                    if ((!(myValue is null)))
                    {
                        // The product is formed in long and reduced modulo int.MaxValue before the
                        // cast. Example: total 1 and next hash 2 give (397 % 2147483647) ^ 2 =
                        // 399.
                        hashCodeTotal = (int)(hashCodeTotal * 397L % 2147483647L) ^ myValue.GetHashCode();
                    }
                }
                return hashCodeTotal;
            }
        }

        /// <summary>
        /// object.Equals returns true for two nulls and false when only one side is null; otherwise
        /// it calls the Equals override above.
        /// </summary>
        public static bool operator ==(PropertyChangedNotifyingBase left, PropertyChangedNotifyingBase right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(PropertyChangedNotifyingBase left, PropertyChangedNotifyingBase right)
        {
            return (object.Equals(left, right) == false);
        }
        #endregion
    }
}
