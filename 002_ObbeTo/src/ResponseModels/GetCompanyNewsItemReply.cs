/*
 * Describes one news item with its text content, web and company settings from ObbeTo.Shared, and
 * the departments attached to it, each given as an int type plus a description.
 */
using ObbeTo.Shared;
using System;

namespace ObbeTo.ResponseModels
{
    public class GetCompanyNewsItemReply
    {
        public int NewsId { get; set; }
        public string Description { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Content { get; set; }

        public NewsWebSettings WebSettings { get; set; }
        public NewsCompanySettings CompanySettings { get; set; }

        public DepartmentInfo[] Departments { get; set; }
    }

    public class DepartmentInfo
    {
        public int DepartmentType { get; set; }
        public string Description { get; set; }
    }
}
