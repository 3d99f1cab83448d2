/*
 * A lazily created singleton that holds the rock-paper-scissors record list and the number of the
 * arena being challenged.
 */
using System.Collections.Generic;

namespace ShitouJianDaobu
{
    /// <summary>
    /// 石头剪刀布模块的数据
    /// </summary>
    public class DataMgr
    {
        private static DataMgr inistance;

        public static DataMgr Inistance
        {
            get
            {
                if (inistance == null)
                {
                    inistance = new DataMgr();
                }
                return inistance;
            }
        }

        public List<MSG_GET_JianDao_Record> HistoryList = new List<MSG_GET_JianDao_Record>();    //战绩
        public byte CurDeskNumber = 255;                                                        //挑战的擂台号

        /// <summary>
        /// 战绩按时间排序，最新的在前
        /// </summary>
        public void SortFunc()
        {
            // Comparing b to a gives descending nTime. Example: times 5, 9, 7 become 9, 7, 5.
            // List.Sort is not stable, so records with equal times may swap places.
            HistoryList.Sort((a, b) => b.nTime.CompareTo(a.nTime));
        }
    }
}
