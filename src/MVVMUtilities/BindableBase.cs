/*
 * Gives view models change notification through INotifyPropertyChanged. SetProperty writes a
 * backing field and raises PropertyChanged only when the value really changes.
 * RaisePropertyChanged goes through the overridable OnPropertyChanged, for properties with no
 * field to compare. Called from a setter, CallerMemberName fills in that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
    /// <summary>
    /// Bindableオブジェクトクラス
    /// 通知オブジェクトを持ち、プロパティが変更された際に通知する機能を提供する
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// プロパティが変更されたことを通知するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティを変更し、変更が成功した場合にイベントを発生させる
        /// </summary>
        /// <typeparam name="T">プロパティの値の型</typeparam>
        /// <param name="field">変更するプロパティの値</param>
        /// <param name="value">設定しようとしている新しい値</param>
        /// <param name="propertyName">プロパティの名前</param>
        /// <returns></returns>
        protected virtual bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals is null-safe and compares boxed value types by value, so setting the
            // same value again returns false and raises nothing.
            if (object.Equals(field, value)) { return false; }

            field = value;

            // The event is raised here directly, so an override of OnPropertyChanged is not called
            // for changes made through SetProperty.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            return true;
        }

        /// <summary>
        /// プロパティが変更されたことを通知する
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// プロパティが変更されたことを通知する
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local first means a subscriber removed between the check
            // and the call cannot leave a null delegate to invoke.
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
