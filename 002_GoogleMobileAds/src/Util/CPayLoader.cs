using System;
using System.Collections.Generic;
using System.IO;

namespace Util
{
    /// <summary>
    /// Keeps the store orders not yet confirmed by the server in a file (one line per order:
    /// payload, product, price, transaction id, receipt, tab-separated), so that an order paid
    /// before a crash can be sent again (restore).
    /// </summary>
    public class CPayLoader
    {
        private string m_FilePath;
        private List<string> m_Order = new List<string>();
        private Dictionary<string, SPayloadData> m_Data = new Dictionary<string, SPayloadData>();

        public CPayLoader(string FileName)
        {
            m_FilePath = CFilePath.GetApplicationPathForFile(FileName);
        }

        /// <summary>
        /// Reads the file again, replacing what is held; a missing file means no orders.
        /// </summary>
        public void Load()
        {
            m_Order.Clear();
            m_Data.Clear();
            if (!File.Exists(m_FilePath))
                return;

            foreach (string Line in File.ReadAllLines(m_FilePath))
            {
                string[] Cols = Line.Split('\t');
                if (Cols.Length < 1 || Cols[0].Length == 0)
                    continue;
                SPayloadData Data = new SPayloadData();
                Data.productId = Cols.Length > 1 ? Cols[1] : string.Empty;
                Data.price = Cols.Length > 2 ? Cols[2] : string.Empty;
                Data.txId = Cols.Length > 3 ? Cols[3] : string.Empty;
                Data.receipt = Cols.Length > 4 ? Cols[4] : string.Empty;
                Set(Cols[0], Data);
            }
        }

        public void Save()
        {
            List<string> Lines = new List<string>();
            for (int i = 0; i < m_Order.Count; ++i)
            {
                SPayloadData Data = m_Data[m_Order[i]];
                Lines.Add(string.Join("\t", new string[] { m_Order[i], Clean(Data.productId), Clean(Data.price), Clean(Data.txId), Clean(Data.receipt) }));
            }
            string Dir = Path.GetDirectoryName(m_FilePath);
            if (!string.IsNullOrEmpty(Dir))
                Directory.CreateDirectory(Dir);
            File.WriteAllLines(m_FilePath, Lines.ToArray());
        }

        public bool IsPayload()
        {
            return m_Order.Count > 0;
        }

        public bool IsProductId(string ProductId)
        {
            foreach (SPayloadData Data in m_Data.Values)
            {
                if (Data.productId == ProductId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The oldest order held, or null when there is none.
        /// </summary>
        public string GetPayload()
        {
            return m_Order.Count > 0 ? m_Order[0] : null;
        }

        public SPayloadData? GetData(string Payload)
        {
            SPayloadData Data;
            if (Payload != null && m_Data.TryGetValue(Payload, out Data))
                return Data;
            return null;
        }

        /// <summary>
        /// Records a new order before it goes to the store.
        /// </summary>
        public void CreatePayload(string Payload, string PurchaseId, string Price = "")
        {
            SPayloadData Data = new SPayloadData();
            Data.productId = PurchaseId;
            Data.price = Price;
            Data.txId = string.Empty;
            Data.receipt = string.Empty;
            Set(Payload, Data);
        }

        /// <summary>
        /// Adds what the store returned for a paid order; a store that returns one token gives it
        /// as both transaction id and receipt.
        /// </summary>
        public void Add(string Payload, string TxId, string Receipt = null)
        {
            if (Receipt == null)
                Receipt = TxId;
            SPayloadData Data;
            if (!m_Data.TryGetValue(Payload, out Data))
                Data = new SPayloadData();
            Data.txId = TxId;
            Data.receipt = Receipt;
            Set(Payload, Data);
        }

        public void Remove(string Payload)
        {
            if (Payload == null)
                return;
            m_Data.Remove(Payload);
            m_Order.Remove(Payload);
        }

        private void Set(string Payload, SPayloadData Data)
        {
            if (Payload == null)
                return;
            if (!m_Data.ContainsKey(Payload))
                m_Order.Add(Payload);
            m_Data[Payload] = Data;
        }

        private static string Clean(string Text)
        {
            return Text == null ? string.Empty : Text.Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
        }
    }
}
