namespace WPFFramework
{
    /// <summary>
    /// One value that raises a change when it is replaced.
    /// </summary>
    public class Observable<T> : ModelBase
    {
        private T _value;

        public Observable(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }
    }
}
