using System;
using System.Collections.Generic;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>Transact-SQL dialect: bracket quoting, N'' literals, the GO separator and SHOWPLAN_XML.</summary>
    public sealed class SqlServerDialect : ISqlDialect
    {
        private static readonly string[] SqlServerKeywords = new string[]
        {
            StringTable.CachedString14(), StringTable.CachedString15(), StringTable.CachedString16(), StringTable.CachedString17(),
            StringTable.CachedString18(), StringTable.CachedString19(), StringTable.CachedString20(), StringTable.CachedString21(),
            StringTable.CachedString22(), StringTable.CachedString23(), StringTable.CachedString24(), StringTable.CachedString25(),
            StringTable.CachedString26(), StringTable.CachedString27(), StringTable.CachedString28(), StringTable.CachedString29(),
            StringTable.CachedString30(), StringTable.CachedString31(), StringTable.CachedString32(), StringTable.CachedString33(),
            StringTable.CachedString34(), StringTable.CachedString35(), StringTable.CachedString36(), StringTable.CachedString37(),
            StringTable.CachedString38(), StringTable.CachedString39(), StringTable.CachedString40(), StringTable.CachedString41(),
            StringTable.CachedString42(), StringTable.CachedString43(), StringTable.CachedString44(), StringTable.CachedString45(),
            StringTable.CachedString46(), StringTable.CachedString47(), StringTable.CachedString48(), StringTable.CachedString49(),
            StringTable.CachedString50(), StringTable.CachedString51(), StringTable.CachedString52(), StringTable.CachedString53(),
            StringTable.CachedString54(), StringTable.CachedString55(), StringTable.CachedString56(), StringTable.CachedString57(),
            StringTable.CachedString58(), StringTable.CachedString59(), StringTable.CachedString60(), StringTable.CachedString61(),
            StringTable.CachedString62(), StringTable.CachedString63(), StringTable.CachedString64(), StringTable.CachedString65(),
            StringTable.CachedString66(), StringTable.CachedString67(), StringTable.CachedString68(), StringTable.CachedString69(),
            StringTable.CachedString70(), StringTable.CachedString71(), StringTable.CachedString72(), StringTable.CachedString73(),
            StringTable.CachedString74(), StringTable.CachedString75(), StringTable.CachedString76(), StringTable.CachedString77(),
            StringTable.CachedString78(), StringTable.CachedString79(), StringTable.CachedString80(), StringTable.CachedString81(),
            StringTable.CachedString82(), StringTable.CachedString83(), StringTable.CachedString84(), StringTable.CachedString85(),
            StringTable.CachedString86(), StringTable.CachedString87(), StringTable.CachedString88(), StringTable.CachedString89(),
            StringTable.CachedString90(), StringTable.CachedString91(), StringTable.CachedString92(), StringTable.CachedString93(),
            StringTable.CachedString94(), StringTable.CachedString95(), StringTable.CachedString96(), StringTable.CachedString97(),
            StringTable.CachedString98(), StringTable.CachedString99(), StringTable.CachedString100(), StringTable.CachedString101(),
            StringTable.CachedString102(), StringTable.CachedString103(), StringTable.CachedString104(), StringTable.CachedString105(),
            StringTable.CachedString106(), StringTable.CachedString107(), StringTable.CachedString108(), StringTable.CachedString109(),
            StringTable.CachedString110(), StringTable.CachedString111(), StringTable.CachedString112(), StringTable.CachedString113(),
            StringTable.CachedString114(), StringTable.CachedString9(), StringTable.CachedString115(), StringTable.CachedString116(),
            StringTable.CachedString117(), StringTable.CachedString118(), StringTable.CachedString119(), StringTable.CachedString120(),
            StringTable.CachedString121(), StringTable.CachedString122(), StringTable.CachedString123(), StringTable.CachedString124(),
            StringTable.CachedString125(), StringTable.CachedString126(), StringTable.CachedString127(), StringTable.CachedString128(),
            StringTable.CachedString129(), StringTable.CachedString130(), StringTable.CachedString131(), StringTable.CachedString132(),
            StringTable.CachedString133(), StringTable.CachedString134(), StringTable.CachedString135(), StringTable.CachedString136(),
            StringTable.CachedString137(), StringTable.CachedString138(), StringTable.CachedString139(), StringTable.CachedString140(),
            StringTable.CachedString141(), StringTable.CachedString142(), StringTable.CachedString143(), StringTable.CachedString144(),
            StringTable.CachedString145(), StringTable.CachedString146(), StringTable.CachedString147(), StringTable.CachedString148(),
            StringTable.CachedString149(), StringTable.CachedString150(), StringTable.CachedString151(), StringTable.CachedString152(),
            StringTable.CachedString153(), StringTable.CachedString154(), StringTable.CachedString155(), StringTable.CachedString156(),
            StringTable.CachedString157(), StringTable.CachedString158(), StringTable.CachedString159(), StringTable.CachedString160(),
            StringTable.CachedString161(), StringTable.CachedString162(), StringTable.CachedString163(), StringTable.CachedString164(),
            StringTable.CachedString165(), StringTable.CachedString166(), StringTable.CachedString167(), StringTable.CachedString168(),
            StringTable.CachedString169(), StringTable.CachedString170(), StringTable.CachedString171(), StringTable.CachedString172(),
            StringTable.CachedString173(), StringTable.CachedString174(), StringTable.CachedString175(), StringTable.CachedString176(),
            StringTable.CachedString177(), StringTable.CachedString178(), StringTable.CachedString179(), StringTable.CachedString180(),
            StringTable.CachedString181(), StringTable.CachedString182(), StringTable.CachedString183(), StringTable.CachedString184(),
            StringTable.CachedString185(), StringTable.CachedString10(), StringTable.CachedString186(), StringTable.CachedString187(),
            StringTable.CachedString188(), StringTable.CachedString189(), StringTable.CachedString190(), StringTable.CachedString191(),
            StringTable.CachedString192(), StringTable.CachedString193(), StringTable.CachedString194(), StringTable.CachedString195()
        };

        private static readonly HashSet<string> KeywordSet = new HashSet<string>(SqlServerKeywords, StringComparer.OrdinalIgnoreCase);

        private static readonly string[] SchemaChangePrefixes = new string[] { StringTable.CachedString45(), StringTable.CachedString16(), StringTable.CachedString65() };

        public string QuoteIdentifier(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(StringTable.CachedString0());
            }
            return StringTable.CachedString1() + name.Replace(StringTable.CachedString2(), StringTable.CachedString3()) + StringTable.CachedString2();
        }

        public string QuoteName(ObjectRef reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(StringTable.CachedString4());
            }
            string text = QuoteIdentifier(reference.Name);
            if (!string.IsNullOrEmpty(reference.Schema))
            {
                return QuoteIdentifier(reference.Schema) + StringTable.CachedString5() + text;
            }
            return text;
        }

        public string StringLiteral(string value)
        {
            if (value == null)
            {
                return StringTable.CachedString9();
            }
            return StringTable.CachedString6() + value.Replace(StringTable.CachedString7(), StringTable.CachedString8()) + StringTable.CachedString7();
        }

        public IReadOnlyCollection<string> Keywords
        {
            get { return SqlServerKeywords; }
        }

        public bool IsKeyword(string word)
        {
            return !string.IsNullOrEmpty(word) && KeywordSet.Contains(word);
        }

        /// <summary>USE would move the session to another database behind the connection's back.</summary>
        public IReadOnlyList<string> ForbiddenStatements
        {
            get { return new string[] { StringTable.CachedString10() }; }
        }

        public string BatchSeparator
        {
            get { return StringTable.CachedString11(); }
        }

        /// <summary>The estimated plan comes back as SHOWPLAN_XML while the switch is on.</summary>
        public PlanSyntax Plan
        {
            get
            {
                return new PlanSyntax
                {
                    EnableStatement = StringTable.CachedString12(),
                    DisableStatement = StringTable.CachedString13()
                };
            }
        }

        public bool IsSchemaChange(string sql)
        {
            return SqlText.StartsWithAny(sql, SchemaChangePrefixes);
        }
    }
}
