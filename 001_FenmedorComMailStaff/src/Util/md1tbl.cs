/*
 * Names the md1tbl mail table, its columns and its two mail kinds. It also defines the nine mail
 * flag values, with display texts and icons kept in arrays parallel to the values.
 */
using System.Drawing;

namespace Fenmedor.Com.MailStaff.Util
{
  //########################################################
  /// <summary>
  /// md1テーブルアクセスクラス
  /// </summary>
  public class md1tbl
  {
    /// <summary>
    /// Each flag value equals its index in MFLAG_LIST, MFLAG_LIST_MSG and MFLAG_ICON_LIST, so a
    /// stored md1_flag can index the text and icon arrays directly. For example, MFLAG_green, 3,
    /// selects 緑フラグ and icon_MFLAG_green. A new flag must be added to all three arrays at the same
    /// position.
    /// </summary>
    public const int MFLAG_none   = 0;
    public const int MFLAG_red    = 1;
    public const int MFLAG_brue   = 2;
    public const int MFLAG_green  = 3;
    public const int MFLAG_yellow = 4;
    public const int MFLAG_orange = 5;
    public const int MFLAG_perple = 6;
    public const int MFLAG_black  = 7;
    public const int MFLAG_glay   = 8;

    /// <summary>
    /// These are aliases of existing flags rather than new values: success maps to MFLAG_brue, 2,
    /// and error to MFLAG_red, 1.
    /// </summary>
    public const int MFLAG_default_success = MFLAG_brue;
    public const int MFLAG_default_error   = MFLAG_red;

    /// <summary>
    /// メールフラグの値のリスト
    /// </summary>
    public static int[] MFLAG_LIST
        = new int[]{ MFLAG_none,
                   MFLAG_red,   MFLAG_brue, MFLAG_green, MFLAG_yellow, 
                   MFLAG_orange,MFLAG_perple,MFLAG_black, MFLAG_glay
                   };

    /// <summary>
    /// メールフラグのメッセージリスト
    /// </summary>
    public static string[] MFLAG_LIST_MSG
        = new string[]{ "なし",
                        "赤フラグ", "青フラグ", "緑フラグ", "黄フラグ", "橙フラグ",
                        "紫フラグ", "黒フラグ", "灰フラグ"
                        };

    // フラグアイコン群
    private static Icon icon_MFLAG_head = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_head;
    /// <summary>
    /// These static fields are loaded from the project resources when the type is first used. They
    /// must stay above MFLAG_ICON_LIST, because static initializers run in text order and moving
    /// the array first would fill it with nulls. icon_MFLAG_head is not part of the list.
    /// </summary>
    private static Icon icon_MFLAG_none = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_none;
    private static Icon icon_MFLAG_red  = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_red;
    private static Icon icon_MFLAG_brue = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_brue;
    private static Icon icon_MFLAG_green  = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_green;
    private static Icon icon_MFLAG_yellow = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_yellow;
    private static Icon icon_MFLAG_orange = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_orange;
    private static Icon icon_MFLAG_perple = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_perple;
    private static Icon icon_MFLAG_black  = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_black;
    private static Icon icon_MFLAG_glay   = Fenmedor.Com.MailStaff.Properties.Resources.icon_MFLAG_glay;

    /// <summary>
    /// メールフラグのアイコンリスト
    /// </summary>
    public static Icon[] MFLAG_ICON_LIST
           = new Icon[]{ icon_MFLAG_none,
                         icon_MFLAG_red,   icon_MFLAG_brue, icon_MFLAG_green, icon_MFLAG_yellow, 
                         icon_MFLAG_orange,icon_MFLAG_perple,icon_MFLAG_black,icon_MFLAG_glay
                         };


    /// <summary>
    /// テーブル名
    /// </summary>
    public const string tblname = "md1tbl";

    /// <summary>
    /// フィールド名
    /// </summary>
    public const string md1_id             = "md1_id";
    /// <summary>
    /// Column names used as string keys. SetupMdbDataFromSrcMessage in MailCommon writes the same
    /// names as literals, so renaming a column means changing both places.
    /// </summary>
    public const string md1_from           = "md1_from";
    public const string md1_sender         = "md1_sender";
    public const string md1_replyto        = "md1_replyto";
    public const string md1_to             = "md1_to";
    public const string md1_cc             = "md1_cc";
    public const string md1_bcc            = "md1_bcc";
    public const string md1_subject        = "md1_subject";
    public const string md1_messageid      = "md1_messageid";
    public const string md1_UIDL           = "md1_UIDL";
    public const string md1_inreplyto      = "md1_inreplyto";
    public const string md1_references     = "md1_references";
    public const string md1_date_1         = "md1_date_1";
    public const string md1_date_2         = "md1_date_2";
    public const string md1_date_3         = "md1_date_3";
    public const string md1_size           = "md1_size";
    public const string md1_attachments    = "md1_attachments";
    public const string md1_opened         = "md1_opened";
    public const string md1_editable       = "md1_editable";
    public const string md1_node_id        = "md1_node_id";
    public const string md1_flag           = "md1_flag";
    public const string md1_mail_kind      = "md1_mail_kind";
    /// <summary>
    /// These four values drop the md1 prefix that their constant names carry, unlike every other
    /// column constant.
    /// </summary>
    public const string md1v_mailOpenIcon  = "v_mailOpenIcon";
    public const string md1v_mailSendIcon  = "v_mailSendIcon";
    public const string md1v_mailAttachIcon= "v_mailAttachIcon";
    public const string md1v_mailFlagIcon  = "v_mailFlagIcon";

    /// <summary>
    /// メール種別値（受信）
    /// </summary>
    public const int    MKIND_RECV = 0;
    /// <summary>
    /// メール種別値（送信）
    /// </summary>
    public const int    MKIND_SEND = 1;
  }
}
