/*
 * Saves and restores window layout (form position and size, splitter distance, panel size, grid
 * and list column widths) as integer properties in the shared MstaConst.DispSetting object, keyed
 * by a domain, usually the form name, and a property name built from control names. The set
 * methods only change that object in memory; saveFile writes it to XML through MstaSettingFile,
 * and loadFile replaces it from that file. The get methods fall back to the control's current
 * value whenever no int is stored, leaving the control as it was.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaFormSetting
    {
        public static void saveFile()
        {
            MstaSettingFile.saveDisplaySetting(MstaConst.DispSetting);
        }
        public static void loadFile()
        {
            // Replaces the whole in-memory object, so set calls not yet saved are lost; throws
            // ApplicationException if the display setting file does not exist.
            MstaConst.DispSetting = MstaSettingFile.loadDisplaySetting();
        }


        // DBに保持している設定情報の取得・設定

        /// <summary>
        /// フォーム(最小化・最大化・幅・高さが入る)とスプリッタバーの位置を
        /// 設定保存DBへ保存。
        /// 
        /// 最小化：無視。 
        /// 最大化時と最大化からの戻り時：前回サイズを保持。
        /// </summary>
        /// <param name="form"></param>
        public static void setForm(Form form)
        {
            //最小化・最大化・幅・高さを保存、
            if (form.WindowState == FormWindowState.Normal)
            {
                // Only a normal window is recorded, so minimized or maximized states never
                // overwrite the last normal bounds. Position is stored only when X and Y are both
                // above 0, so a window at a screen edge or at negative coordinates keeps the
                // previous value.
                if (form.Location.X > 0)
                {
                    if (form.Location.Y > 0)
                    {
                        // With an empty subDomain the properties are named "_X" and "_Y" in the
                        // form's domain; setSize adds "_Height" and "_Width".
                        MstaFormSetting.setPoint(form.Name, "", form.Location);
                    }
                }

                if (form.Size.Height > 0)
                {
                    if (form.Size.Width > 0)
                    {
                        MstaFormSetting.setSize(form.Name, "", form.Size);
                    }
                }
            }
        }

        /// <summary>
        /// フォーム(最小化・最大化・幅・高さが入る)とスプリッタバーの位置を
        /// 設定保存DBから取得。
        /// </summary>
        /// <param name="form"></param>
        public static void getForm(Form form)
        {
            // 場所を元に戻す。
            form.WindowState = FormWindowState.Normal; 
            // The window state is forced to Normal first so the stored bounds apply even if the
            // form was maximized.
            form.Location = MstaFormSetting.getPoint(form.Name, "", form.Location);
            form.Size = MstaFormSetting.getSize(form.Name, "", form.Size);
        }

        /// <summary>
        /// フォーム(幅が高さが入る)とスプリッタバーの位置を
        /// 設定保存DBへ保存。
        /// 
        /// 最小化：無視。 
        /// 最大化時と最大化からの戻り時：前回サイズを保持。
        /// </summary>
        /// <param name="form"></param>
        public static void setFormSizeOnly(Form form)
        {
            //最小化・最大化・幅・高さを保存、
            if (form.WindowState == FormWindowState.Normal )
            {
                // Only the size is saved here, and only for a normal window with positive width
                // and height.
                if (form.Size.Height > 0)
                {
                    if (form.Size.Width > 0)
                    {
                        MstaFormSetting.setSize(form.Name, "", form.Size);
                    }
                }
            }
        }

        /// <summary>
        /// フォーム(幅が高さが入る)とスプリッタバーの位置を
        /// 設定保存DBから取得。
        /// </summary>
        /// <param name="form"></param>
        public static void getFormSizeOnly(Form form)
        {
            // Like getForm, but only the size is restored.
            form.WindowState = FormWindowState.Normal; 
            form.Size = MstaFormSetting.getSize(form.Name, "", form.Size);
        }



        /// <summary>
        /// スプリッタバーの位置を設定保存DBへ保存
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="splt"></param>
        public static void setSplit(String formName, SplitContainer splt)
        {
            MstaConst.DispSetting.setDomain(formName, splt.Name + "_SplitterDistance", splt.SplitterDistance);
        }
        /// <summary>
        /// スプリッタバーの位置を設定保存DBから取得
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="splt"></param>
        public static void getSplit(String formName, SplitContainer splt)
        {
            // The key is the splitter's name plus "_SplitterDistance" in the given form domain,
            // e.g. "split1_SplitterDistance".
            splt.SplitterDistance = getValue(formName, splt.Name + "_SplitterDistance", splt.SplitterDistance);
        }


        // Panel
        /// <summary>
        /// 指定パネルの位置・サイズを設定保存DBへ保存
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="panel"></param>
        public static void setPanel(String formName, Panel panel)
        {
            // Only the panel's size is stored, under the panel name plus "_Height" and "_Width";
            // its location is not.
            setSize(formName, panel.Name, panel.Size);
        }
        /// <summary>
        /// 指定パネルの位置・サイズを設定保存DBから取得
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="panel"></param>
        public static void getPanel(String formName, Panel panel)
        {
            panel.Size = getSize(formName, panel.Name, panel.Size);
        }

        /// <summary>
        /// 指定データグリッドビューの全項目の幅を(項目ごと)設定保存DBへ保存
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="subDomain"></param>
        /// <param name="dgv"></param>
        public static void setGridView(String formName, String subDomain, DataGridView dgv)
        {
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // One property per column: subDomain, grid name, column name and "_Width" joined
                // by underscores, so the same grid can be stored separately per subDomain.
                MstaConst.DispSetting.setDomain(formName, subDomain + "_" + dgv.Name + "_" + col.Name + "_Width", col.Width);
            }
        }

        /// <summary>
        /// 指定データグリッドビューの全項目の幅を(項目ごと)設定保存DBから取得
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="subDomain"></param>
        /// <param name="dgv"></param>
        public static void getGridView(String formName, String subDomain, DataGridView dgv)
        {
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.Width = getValue(formName, subDomain + "_" + dgv.Name + "_" + col.Name + "_Width", col.Width);
            }
        }


        /// <summary>
        /// 指定リストビューの全項目の幅を(項目ごと)設定保存DBへ保存
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="subDomain"></param>
        /// <param name="lv"></param>
        public static void setListView(String formName, String subDomain, ListView lv)
        {
            foreach (ColumnHeader col in lv.Columns)
            {
                // List view columns are keyed by their header text rather than a name, so changing
                // a caption loses its saved width and two columns with the same caption share one
                // entry.
                MstaConst.DispSetting.setDomain(formName, subDomain + "_" + lv.Name + "_" + col.Text + "_Width", col.Width);
            }
        }
        /// <summary>
        /// 指定リストビュー制御
        /// の全項目の幅を(項目ごと)設定保存DBから取得
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="subDomain"></param>
        /// <param name="lv"></param>
        public static void getListView(String formName, String subDomain, ListView lv)
        {
            foreach (ColumnHeader col in lv.Columns)
            {
                col.Width = getValue(formName, subDomain + "_" + lv.Name + "_" + col.Text + "_Width", col.Width);
            }
        }

        /// <summary>
        /// 座標を設定保存DBへ保存
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="subDomain"></param>
        /// <param name="point"></param>
        public static void setPoint(String domain, String subDomain, Point point)
        {
            MstaConst.DispSetting.setDomain(domain, subDomain + "_X", point.X);
            MstaConst.DispSetting.setDomain(domain, subDomain + "_Y", point.Y);
        }
        /// <summary>
        /// 座標を設定保存DBから取得
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="subDomain"></param>
        /// <param name="point"></param>
        public static Point getPoint(String domain, String subDomain, Point point)
        {
            // Point is a struct, so the parameter is a copy; the caller sees the restored values
            // only through the return value.
            point.X = getValue(domain, subDomain + "_X", point.X);
            point.Y = getValue(domain, subDomain + "_Y", point.Y);
            return point;
        }


        /// <summary>
        /// のサイズを設定保存DBへ保存
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="subDomain"></param>
        /// <param name="size"></param>
        public static void setSize(String domain, String subDomain, Size size)
        {
            MstaConst.DispSetting.setDomain(domain, subDomain + "_Height", size.Height);
            MstaConst.DispSetting.setDomain(domain, subDomain + "_Width", size.Width);
        }
        /// <summary>
        /// のサイズを設定保存DBから取得
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="subDomain"></param>
        /// <param name="size"></param>
        public static Size getSize(String domain, String subDomain, Size size)
        {
            // As in getPoint, each dimension falls back to the passed-in value on its own, so a
            // stored height with no width restores only the height.
            size.Height = getValue(domain, subDomain + "_Height", size.Height);
            size.Width = getValue(domain, subDomain + "_Width", size.Width);
            return size;
        }

        /// <summary>
        /// Returns the stored value only when it is an int; a missing domain, a missing property or
        /// a value of another type all give curValue.
        /// </summary>
        private static int getValue(String domain, String property, int curValue)
        {
            object ret = MstaConst.DispSetting.getValue(domain, property);
            if( ret != null && ret is int)
            {
                return (int)ret;
            }
            return curValue;
        }
    
    }
}
