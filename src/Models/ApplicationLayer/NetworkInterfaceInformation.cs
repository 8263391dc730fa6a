using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// ネットワークインターフェースの情報を表します。
    /// </summary>
    public class NetworkInterfaceInformation
    {
        /// <summary>
        /// ネットワークインターフェースにアクセスするための識別名を取得します。
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// ネットワークインターフェースの説明を取得します。
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// ネットワークインターフェースの種類を取得します。
        /// </summary>
        public NetworkInterfaceType NetworkInterfaceType { get; private set; }

        /// <summary>
        /// ネットワークインターフェースの速度を取得します。
        /// </summary>
        public long Speed { get; private set; }

        /// <summary>
        /// ネットワークインターフェースに割り当てられているIPアドレスのコレクションを取得します。
        /// </summary>
        public ReadOnlyCollection<IPAddress> IPAddressList { get; private set; }

        /// <summary>
        /// ネットワークインターフェースの物理アドレスを取得します。
        /// </summary>
        public PhysicalAddress MacAddress { get; private set; }

        /// <summary>
        /// <see cref="NetworkInterfaceInformation"/> クラスの指定されたパラメータを指定して、<see cref="NetworkInterfaceInformation" />
        /// クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="name">ネットワークインターフェースの識別名。</param>
        /// <param name="description">ネットワークインターフェースの説明。</param>
        /// <param name="type">ネットワークインターフェースの種類。</param>
        /// <param name="speed">ネットワークインターフェースの速度。</param>
        /// <param name="ipaddressList">ネットワークインターフェースに割り当てられているIPアドレスのリスト。</param>
        /// <param name="macaddress">ネットワークインターフェースの物理アドレス。</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> が null の場合。</exception>
        /// <exception cref="ArgumentNullException"><paramref name="ipaddressList"/> が null の場合。</exception>
        /// <exception cref="ArgumentNullException"><paramref name="macaddress"/> が null の場合。</exception>
        public NetworkInterfaceInformation(string name, string description, 
            NetworkInterfaceType type, long speed, IEnumerable<IPAddress> ipaddressList, PhysicalAddress macaddress)
        {
            // Description may be null; the name, the address list and the physical address may
            // not.
            if (ipaddressList == null)
            {
                throw new ArgumentNullException(nameof(ipaddressList));
            }

            // Name is checked after ipaddressList, so when both are null the exception names
            // ipaddressList.
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Description = description;
            this.NetworkInterfaceType = type;
            this.Speed = speed;
            // Copied into an array so later changes to the source sequence do not affect this
            // instance.
            this.IPAddressList = new ReadOnlyCollection<IPAddress>(ipaddressList.ToArray());
            this.MacAddress = macaddress ?? throw new ArgumentNullException(nameof(macaddress));
        }
    }
}
