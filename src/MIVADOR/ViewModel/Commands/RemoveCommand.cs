using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace MIVADOR.ViewModel.Commands
{
    /// <summary>
    /// Remove selected object with collection with this command.
    /// </summary>
    /// <typeparam name="T">Type of collection</typeparam>
    internal class RemoveCommand<T> : ICommand
    {
        /// <summary>
        /// Gets or sets collection.
        /// </summary>
        public ICollection<T> Collection
        {
            // Replacing the collection redirects later removals; items already removed are
            // unaffected.
            get { return _collectionViewModel; }
            set { _collectionViewModel = value; }
        }

        /// <summary>
        /// Collection view model.
        /// </summary>
        private ICollection<T> _collectionViewModel;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveCommand{T}"/> class.
        /// </summary>
        /// <param name="collectionViewModel">The collection ViewModel.</param>
        public RemoveCommand(ICollection<T> collectionViewModel)
        {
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
            // Always true, so a bound control stays enabled even when nothing is selected.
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
            // A null parameter casts to default(T) for reference types; ICollection.Remove returns
            // false when the item is absent, and that result is ignored, so missing items are
            // silent.
            this._collectionViewModel.Remove((T)parameter);
        }
    }
}
