/*
 * Serializes the identity a client sends over UdpKit: name, user ID, device name, peer GUID,
 * client count and current company ID. Write always emits the newest layout, starting with version
 * byte 5. Read dispatches on the first byte to a chain of ReadVersionN methods. Each newer reader
 * first calls the older one and then reads the fields it added, so version 5 reads everything
 * versions 1 to 4 read. Several readers catch exceptions from short or older packets and keep
 * whatever fields were read before the failure.
 */
using System;
using System.Collections.Generic;
using UdpKit;
using UdpKit.Token;
using UnityEngine;

namespace Scope.Core.NetworkServices
{
    public class ServerProtocolToken : IProtocolToken
    {
        [Obsolete("Deprecated: Zeus handles Company filtering")]
        public int CompaniesLength = 0;
        public string Name;
        public string UserID;
        public int CurrentCompanyID;
        [Obsolete("Deprecated: Zeus handles Company filtering")]
        public string[] CompaniesID = new string[0];

        [Obsolete("Deprecated: Zeus handles Company filtering")]
        public string[] Companies
        {
            // Assigning null stores null and sets CompaniesLength to 0. Any other array sets
            // CompaniesLength to that array's length.
            set
            {
                if (value == null)
                {
                    CompaniesLength = 0;
                }
                _companies = value;
                CompaniesLength = _companies?.Length ?? 0;
            }
            get
            {
                return _companies;
            }
        }

        /// <summary>
        /// Defaults to the running device's name from Unity's SystemInfo, so a token that is never
        /// read still carries the local device name.
        /// </summary>
        private string deviceName = SystemInfo.deviceName;

        public string DeviceName
        {
            set
            {
               
               deviceName = value;
            }
            get
            {
                return deviceName;
            }
        }


        [Obsolete("Deprecated: We never needed this.")]
        public Guid PeerID;
        public byte NumberOfClientsConnected;

        private string[] _companies = new string[0];

        /// <summary>
        /// Write sends this as the first byte, and Read must have a branch that matches it.
        /// </summary>
        private const byte PACKET_VERSION = 5;

        public void Read(UdpPacket packet)
        {

            // The first byte is treated as a version number when it is below 10. Higher values
            // fall through to the version 0 layout.
            int version = packet.ReadByte();

            if (version == 5)
            {
                ReadVersion5(packet);
            }
            else if (version == 4)
            {
                ReadVersion4(packet);
            }
            else if (version == 3)
            {
                ReadVersion3(packet);
            }
            else if (version == 2)//Returning packet v2.
            {
                ReadVersion2(packet);
            }
            else if (version < 10) //version is 1 or Name starts with character.
            {
                ReadVersion1(packet);
            }
            else //Sent packet v0
            {
                // Values of 10 and up use the version 0 layout, which sets the read pointer to 8
                // before reading.
                ReadVersion0(packet);
            }
        }

        private void ReadVersion5(UdpPacket packet)
        {
            ReadVersion4(packet);
            // A failure while reading the company ID is swallowed, and CurrentCompanyID keeps its
            // previous value.
            try
            {
                CurrentCompanyID = packet.ReadInt();
            }
            catch (Exception)
            {
                //This would only happen if we get legacy packets
            }
        }

        private void ReadVersion3(UdpPacket packet)
        {
            ReadVersion2(packet);
        }

        private void ReadVersion4(UdpPacket packet)
        {
            ReadVersion3(packet);
            try
            {
                UserID = packet.ReadString(); //Newly introduced UserID for all build configurations
                DeviceName = packet.ReadString();
                int len = packet.ReadInt();
                // PeerID must be exactly 16 bytes, the size of a Guid. Any other length throws,
                // the catch swallows it, and PeerID keeps its old value. UserID and DeviceName,
                // already read, stay set.
                if (len != 16)
                {
                    throw new FormatException("Unexpected PeerID length");
                }
                PeerID = new Guid(packet.ReadByteArray(len));
            }
            catch (Exception)
            {
                //This would only happen if we get legacy packets
            }
        }

        private void ReadVersion2(UdpPacket packet)
        {
            ReadVersion1(packet);
            // The length-prefixed byte array is read and discarded. Write always sends an empty
            // one in this slot.
            packet.ReadByteArrayWithPrefix();
            // The client count is read only when enough data remains. For shorter packets,
            // NumberOfClientsConnected stays unchanged.
            if (packet.CanRead(8))
            {
                NumberOfClientsConnected = packet.ReadByte();
            }
        }

        private void ReadVersion1(UdpPacket packet)
        {
            int size = 0;
            var companies = new List<string>();
            var companiesID = new List<string>();
            try
            {
                Name = packet.ReadString();
                packet.ReadString(); // deprecated
                CompaniesLength = packet.ReadInt();
                size = 0;
                // Each company entry is a name string followed by an ID string. A pair is added
                // only after both strings are read.
                while (size < CompaniesLength)
                {                
                    var company = packet.ReadString();
                    var companyID = packet.ReadString();
                    companies.Add(company);
                    companiesID.Add(companyID);
                    size++;
                }
            }
            catch (Exception)
            {
                //This would only happen if we get legacy packets
            }
            finally
            {
                // This runs even after a failure, so both arrays hold only the complete pairs read
                // so far, and the Companies setter resets CompaniesLength to that count. For
                // example, a count of 3 whose second ID is missing leaves one entry in each array.
                Companies = companies.ToArray();
                CompaniesID = companiesID.ToArray();
            }
        }

        private void ReadVersion0(UdpPacket packet)
        {
            packet.Ptr = 8;
            Name = packet.ReadString();
            packet.ReadString(); // deprecated
            Companies = new string[1];
            CompaniesID = new string[1];
            Companies[0] = packet.ReadString();
            CompaniesID[0] = packet.ReadString();
        }

        public void Write(UdpPacket packet)
        {
            packet.WriteByte(PACKET_VERSION);
            // On a mismatch this logs an error and zeroes CompaniesLength. The company count
            // actually written below is 0 in every case.
            if (CompaniesLength != CompaniesID.Length)
            {
                //There should always be an ID for each company name. This is a formatting error somewhere.
                Debug.LogError("ServerProtocolToken formatting error");
                CompaniesLength = 0;
            }
            packet.WriteString(Name);
            // The empty string and the zero count fill the slots that ReadVersion1 skips and loops
            // over. They are followed by the empty array and client count that ReadVersion2 reads.
            packet.WriteString(string.Empty); // deprecated
            packet.WriteInt(0);
            var arr = new byte[] { };
            packet.WriteByteArrayLengthPrefixed(arr, arr.Length);
            packet.WriteByte(NumberOfClientsConnected);//Packet v2

            // The fields from here on are the ones ReadVersion4 and ReadVersion5 read, and their
            // order must match those readers exactly.
            packet.WriteString(UserID);
            packet.WriteString(DeviceName);
            // A Guid's byte array is always 16 long, so this length passes ReadVersion4's check.
            packet.WriteInt(PeerID.ToByteArray().Length);
            packet.WriteByteArray(PeerID.ToByteArray());
            packet.WriteInt(CurrentCompanyID); //Newly introduced for version 5
        }

        public override string ToString()
        {
            return $"[ServerProtocolToken {Name}]";
        }
    }
}
