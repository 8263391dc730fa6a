/*
 * Keeps the projectors found so far and looks them up by serial number through each Projector's
 * EqualProjectorSerialNumber. Add returns the entry already stored when the serial number matches,
 * so callers should continue with the returned object. Every public member takes _projectorsMutex,
 * and InternalFind relies on its callers already holding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 複数の投影機を管理するためのクラスです。
    /// </summary>
    public class ProjectorList
    {
        /// <summary>
        /// This list is only touched while _projectorsMutex is held.
        /// </summary>
        private List<Projector> _projectors;
        private readonly object _projectorsMutex;

        /// <summary>
        /// <see cref="ProjectorList"/> クラスのインスタンスを初期化します。
        /// </summary>
        public ProjectorList()
        {
            this._projectors = new List<Projector>();
            this._projectorsMutex = new object();
        }

        /// <summary>
        /// 管理している投影機の数を取得します。
        /// </summary>
        public int Count
        {
            get
            {
                lock (this._projectorsMutex)
                {
                    return this._projectors.Count;
                }
            }
        }

        /// <summary>
        /// 管理リストにこれまで未登録の場合は登録して、
        /// 登録済みならすでに登録されている管理情報を返します。
        /// </summary>
        /// <param name="projector">追加したい投影機。</param>
        /// <returns>
        /// <paramref name="projector"/> が管理リスト登録時の管理情報。
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="projector"/> が null の場合。</exception>
        public Projector Add(Projector projector)
        {
            if (projector == null)
            {
                throw new ArgumentNullException(nameof(projector));
            }

            lock (this._projectorsMutex)
            {
                // The argument's serial number is compared with every stored entry, so a different
                // Projector object with the same serial counts as already registered.
                Projector found = this.InternalFind(projector);

                if (found != null)
                {
                    // The stored entry is returned, not the argument, so the caller's new object
                    // is dropped.
                    return found;
                }

                // A new projector is appended and returned as it is.
                this._projectors.Add(projector);
                return projector;
            }
        }

        /// <summary>
        /// 追加したい投影機のコレクションのうち、管理リストに登録済みの
        /// 投影機を除いて、管理リストの最後に追加します。
        /// </summary>
        /// <param name="collection">追加したい投影機のコレクション。</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> が null の場合。</exception>
        public void AddRange(IEnumerable<Projector> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            lock (this._projectorsMutex)
            {
                // The filter is lazy and runs inside AddRange while the lock is held; a null
                // element in the collection throws NullReferenceException in InternalFind.
                IEnumerable<Projector> except = collection.Where((b) => this.InternalFind(b) == null);
                this._projectors.AddRange(except);
            }
        }

        /// <summary>
        /// 投写機のシリアル番号をから対応する投影機を管理リスト中から取得します。
        /// 対応する投影機が管理リスト中に見つからない場合は null を返します。
        /// </summary>
        /// <param name="serialNumber">探索対象の投影機のシリアル番号。</param>
        /// <returns>管理リスト中から取得した投影機。無い場合 null。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="serialNumber"/> が null の場合。</exception>
        public Projector FindBySerialNumber(string serialNumber)
        {
            if (serialNumber == null)
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }

            lock (this._projectorsMutex)
            {
                // The first entry whose serial number matches is returned, or null when none does.
                return this._projectors.FirstOrDefault((b) => b.EqualProjectorSerialNumber(serialNumber));
            }
        }

        /// <summary>
        /// 処理の中で利用している内部専用の探索処理です。
        /// </summary>
        /// <param name="projector">探索したい投影機。</param>
        /// <returns>探索した投影機。見つからない場合は null。</returns>
        private Projector InternalFind(Projector projector)
        {
            // This takes no lock of its own; callers must hold _projectorsMutex, which Add and
            // AddRange both do.
            return this._projectors.FirstOrDefault((b) => b.EqualProjectorSerialNumber(projector.ProjectorSerialNumber));
        }
    }
}
