/*
 * Plain data for a login calendar season: start time, daily products, season reward, collection
 * counters and day-length timing fields.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class LoginCalendarDataVO
    {
        public long start_time;
        public List<ProductRecordVO> products;
        public ProductRecordVO season_reward;
        public int items_collected;
        public int max_starpower;
        public bool reset_on_timeout;
        public long time_offset_on_start;
        public long day_length;
    }
}
