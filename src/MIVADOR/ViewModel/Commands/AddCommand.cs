using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace MIVADOR.ViewModel.Commands
{
    /// <summary>
    /// Add new object with collection with this command.
    /// </summary>
    /// <typeparam name="T">Type of collection</typeparam>
    public class AddCommand<T> : ICommand
    {
        /// <summary>
        /// Creation function for template collection element.
        /// </summary>
        private Func<T> _creationFunc;

        /// <summary>
        /// Gets or sets collection.
        /// </summary>
        public ICollection<T> Collection
        {
            // The collection can be swapped after construction; later adds go to the new one.
            get { return _collectionViewModel; }
            set { _collectionViewModel = value; }
        }

        /// <summary>
        /// Collection view model.
        /// </summary>
        private ICollection<T> _collectionViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCommand{T}"/> class.
        /// </summary>
        /// <param name="collectionViewModel">The collection ViewModel.</param>
        /// <param name="creator">The new element creator.</param>
        public AddCommand(ICollection<T> collectionViewModel, Func<T> creator)
        {
            // The creator is only called when Execute gets a null parameter, so it may be null if
            // callers always pass an item.
            this._creationFunc = creator;
            this._collectionViewModel = collectionViewModel;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Always true, so CanExecuteChanged is never raised and bound controls stay enabled.
            return true;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // A null parameter means "add a fresh item" built by the creator rather than a passed
            // item.
            if (parameter == null)
            {
                this._collectionViewModel.Add(this._creationFunc());
                return;
            }

            // A non-null parameter of another type throws InvalidCastException here; nothing is
            // added.
            this._collectionViewModel.Add((T)parameter);
        }
    }
}
