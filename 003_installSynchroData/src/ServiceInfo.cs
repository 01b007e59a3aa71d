/*
 * Two plain property classes holding key/value and title/body pairs, with no behavior of their
 * own.
 */
namespace installSynchroData
{
    class ServiceInfo
    {

        public string Key { get; set; }
        public string Value { get; set; }  
    }

    class ServiceConfig
    {

        public string Title { get; set; }
        public string Body { get; set; }
    }
}
