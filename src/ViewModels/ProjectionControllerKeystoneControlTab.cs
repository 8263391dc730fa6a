/*
 * Holds one projector's keystone settings as nullable bindable values. Import assigns each
 * property from another tab, and Clear imports a new tab so the values return to null. The
 * FourCornerKeystone setter keeps an existing corner object and copies into it rather than
 * replacing it.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProjectionControllerKeystoneControlTab : BindableBase
    {
        private KeystoneMode? _keystoneMode;
        public KeystoneMode? KeystoneMode
        {
            get { return _keystoneMode; }
            set { SetProperty(ref _keystoneMode, value); }
        }

        private int? _horizontalKeystone;
        public int? HorizontalKeystone
        {
            get { return _horizontalKeystone; }
            set { SetProperty(ref _horizontalKeystone, value); }
        }

        private int? _verticalKeystone;
        public int? VerticalKeystone
        {
            get { return _verticalKeystone; }
            set { SetProperty(ref _verticalKeystone, value); }
        }

        private FourCornerKeystone _fourCornerKeystone;
        public FourCornerKeystone FourCornerKeystone
        {
            get { return _fourCornerKeystone; }
            set
            {
                // HACK: 4点キーストーン値は FourCornerKeystone オブジェクトの各プロパティが更新された場合も
                // バインド部分に変更通知したい。しかし、 FourCornerKeystone オブジェクトの PropertyChanged を購読解除しにくいので、
                // ここでは代用として、初期化時に FourCornerKeystone オブジェクトを作成し、更新時にその内容を差し替えるようにしている。
                // （不変にすると初期化が面倒になりそうだから）

                //  いずれかが null：代入する
                if (_fourCornerKeystone == null || value == null)
                {
                    SetProperty(ref _fourCornerKeystone, value);
                    return;
                }

                // 代入しようとしている値が既存のオブジェクトと参照が異なる：中身を削除して代入
                if (_fourCornerKeystone != value)
                {
                    // Both references are non-null and differ here, so the incoming values are
                    // copied into the current object. The notification is raised by hand because
                    // the field itself does not change.
                    _fourCornerKeystone.Import(value);
                    RaisePropertyChanged();
                }
                // それ以外（代入しようとしている値が既存のオブジェクトと参照が同じ）：代入しない
            }
        }

        public void Import(ProjectionControllerKeystoneControlTab src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            this.KeystoneMode = src.KeystoneMode;
            this.HorizontalKeystone = src.HorizontalKeystone;
            this.VerticalKeystone = src.VerticalKeystone;
            // If this tab has no corner object yet, the setter stores src's instance itself, so
            // both tabs then share it. Otherwise the values are copied into the existing object.
            this.FourCornerKeystone = src.FourCornerKeystone;
        }

        public void Clear()
        {
            // A new tab's corner object is null, so this sets FourCornerKeystone to null through
            // the setter's first branch instead of emptying the old object.
            this.Import(new ProjectionControllerKeystoneControlTab());
        }
    }
}
