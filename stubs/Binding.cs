// Stand-in for Tizen.NUI.Binding (the platform is not on these machines).
using global::System;
using global::System.Collections.Generic;
using global::System.Windows.Input;

namespace Tizen.NUI.Binding
{
    public enum BindingMode { TwoWay }

    public class BindableProperty
    {
        private Action<BindableObject, object, object> propertyChanged;
        private Func<BindableObject, object> defaultValueCreator;
        private object defaultValue;

        /// <summary>
        /// Only the default value, its creator and the changed callback are kept here; the binding
        /// mode and the validate, changing and coerce delegates are ignored, unlike NUI, which
        /// applies them.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            Func<BindableObject, object, bool> validateValueDelegate, Action<BindableObject, object, object> propertyChangedDelegate,
            Action<BindableObject, object, object> propertyChangingHandler, Func<BindableObject, object, object> coerceValueDelegate, Func<BindableObject, object> defaultValueCreator)
        {
            return new BindableProperty { defaultValue = defaultValue, propertyChanged = propertyChangedDelegate, defaultValueCreator = defaultValueCreator };
        }

        internal object DefaultFor(BindableObject bindable) => defaultValueCreator != null ? defaultValueCreator(bindable) : defaultValue;
        internal void Changed(BindableObject bindable, object oldValue, object newValue) => propertyChanged?.Invoke(bindable, oldValue, newValue);
    }

    public class BindableObject
    {
        private readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

        public object GetValue(BindableProperty property) => values.TryGetValue(property, out object value) ? value : property.DefaultFor(this);

        public void SetValue(BindableProperty property, object value)
        {
            object oldValue = GetValue(property);
            values[property] = value;
            if (!Equals(oldValue, value))
            {
                property.Changed(this, oldValue, value);
            }
        }
    }

    public class Command : ICommand
    {
        private readonly Action<object> execute;
        public Command(Action<object> execute) => this.execute = execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
    }
}
