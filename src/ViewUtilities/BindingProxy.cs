/*
 * Holds one object value in the ProxyDataContext dependency property so that XAML bindings can set
 * it and read it from this object. Deriving from Freezable lets an instance declared in resources
 * carry a binding, which elements can then reach through the resource instead of their own data
 * context.
 */
using System.Windows;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// バインディングプロキシクラスです。
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region Constructors

        /// <summary>
        /// バインディングプロキシの新しいインスタンスを生成します。
        /// </summary>
        public BindingProxy() { }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// インスタンスの Freezable の新しいインスタンスを作成します。
        /// </summary>
        /// <returns>新しいインスタンス</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable clones through this factory, so it must return the same type. The base
            // class copies the property values onto the new instance.
            return new BindingProxy();
        }

        #endregion Overrides

        #region Dependency Properties

        /// <summary>
        /// <see langword="DependencyProperty"/> 識別子です。
        /// </summary>
        public static readonly DependencyProperty ProxyDataContextProperty =
            DependencyProperty.Register(
                nameof(ProxyDataContext)
                // PropertyType
                , typeof(object)
                // OwnerType
                , typeof(BindingProxy)
                // PropertyMetadata
                , new UIPropertyMetadata(null));

        #endregion Dependency Properties

        #region Properties

        /// <summary>
        /// プロキシデータコンテキストの値を設定または取得します。
        /// </summary>
        public object ProxyDataContext
        {
            // The value lives in the dependency property store, with a default of null from the
            // metadata. Code and bindings therefore read and write the same value.
            get { return GetValue(ProxyDataContextProperty); }
            set { SetValue(ProxyDataContextProperty, value); }
        }

        #endregion Properties
    }
}
