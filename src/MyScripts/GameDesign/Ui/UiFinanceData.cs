/*
 * Holds the text fields of a finance panel, covering daily, monthly and yearly figures and
 * balances, coins left and last year's profit, for inspector assignment.
 */
using TMPro;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiFinanceData
    {
        public TextMeshProUGUI[] Daily;
        public TextMeshProUGUI[] Monthly;
        public TextMeshProUGUI[] Yearly;
        public TextMeshProUGUI DailyBalance;
        public TextMeshProUGUI MonthlyBalance;
        public TextMeshProUGUI YearlyBalance;
        public TextMeshProUGUI CoinsLeft;
        public TextMeshProUGUI LastYearProfit;
    }
}
