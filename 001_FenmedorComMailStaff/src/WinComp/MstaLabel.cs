using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace Fenmedor.Com.MailStaff.WinComp
{
  /// <summary>
  /// テキスト変更時に即時再描画するラベル
  /// </summary>
  internal class MstaLabel : System.Windows.Forms.Label
  {
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged (e);

      // Forces an immediate repaint so text changes show even while the UI thread is busy in a
      // long loop.
      this.Update();
    }
  }


  /// <summary>
  /// 無効状態のボタンを描画できるボタン列
  /// </summary>
  public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
  {
    public DataGridViewDisableButtonColumn()
    {
      // Every new cell in this column is created from this template, so it gets the Enabled
      // property.
      this.CellTemplate = new DataGridViewDisableButtonCell();
    }
  }

  public class DataGridViewDisableButtonCell : DataGridViewButtonCell
  {
    private bool enabledValue;
    public bool Enabled
    {
      get
      {
        return enabledValue;
      }

      set
      {
        enabledValue = value;
      }
    }

    // Override the Clone method so that the Enabled property is copied.
    public override object Clone() 
    {
      // DataGridView creates cells by cloning the template; without copying Enabled a cloned cell
      // would reset to true.
      DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
      cell.Enabled     = this.Enabled;

      return cell;
    }

    // By default, enable the button cell.
    public DataGridViewDisableButtonCell()
    {
      enabledValue     = true;
    }

    protected override void Paint(Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState,
            object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
    {
      // The button cell is disabled, so paint the border,
      // background, and disabled button for the cell.
      if (!this.enabledValue)
      {
        // Draw the cell background, if specified.
        if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
        {
          SolidBrush cellBackground
            = new SolidBrush(cellStyle.BackColor);

          graphics.FillRectangle(cellBackground, cellBounds);
          cellBackground.Dispose();
        }

        // Draw the cell borders, if specified.
        if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
        {
          this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
        }
      
        // Calculate the area in which to draw the button.
        Rectangle buttonArea       = cellBounds;
        // The border widths are subtracted so the button is drawn inside the cell border, not over
        // it.
        Rectangle buttonAdjustment = this.BorderWidths(advancedBorderStyle);
        buttonArea.X += buttonAdjustment.X;
        buttonArea.Y += buttonAdjustment.Y;
        buttonArea.Height -= buttonAdjustment.Height;
        buttonArea.Width  -= buttonAdjustment.Width;
        
        // Draw the disabled button with its text grayed.
        ButtonRenderer.DrawButton(graphics, buttonArea, Convert.ToString(formattedValue), cellStyle.Font, false, PushButtonState.Disabled);
      }
      else
      {
        // Draw the cell as a regular button cell, since it is enabled.
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState,
            value, formattedValue, errorText, cellStyle,
            advancedBorderStyle, paintParts);
      }
    }

  }
}
