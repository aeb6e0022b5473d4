/*
 * Identifies a mail folder by a fixed GUID. The four static IDs are constants, so a value stored
 * in the mail list still matches them in later runs.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// メールフォルダ（受信、送信待ち、送信済み、下書き）のノード情報。
    /// ノードIDは固定で、メール一覧の md1_node_id に保存される。
    /// </summary>
    public class MstaMailNodeTag
    {
        public static readonly Guid RecvNodeId = new Guid("6d1a0001-0000-4000-8000-000000000001");
        public static readonly Guid SendNodeId = new Guid("6d1a0001-0000-4000-8000-000000000002");
        public static readonly Guid SendFinNodeId = new Guid("6d1a0001-0000-4000-8000-000000000003");
        public static readonly Guid SendWaitNodeId = new Guid("6d1a0001-0000-4000-8000-000000000004");

        public Guid NodeId;

        public MstaMailNodeTag(Guid nodeId)
        {
            NodeId = nodeId;
        }
    }
}
