/*
 * A fixed catalogue of assistant interactions, built once when the class is first used and exposed
 * read-only through All. Each entry is made by the helper A from five StringTable strings, always
 * passed in the order identifier, scope (Where), name, description and example. The array's order
 * is the order All yields, so anything that lists the catalogue shows the entries in exactly this
 * sequence. Nothing here looks entries up or filters them; All hands out the whole array as it
 * stands.
 */
using System.Collections.Generic;
using App.Strings;

namespace TalnoTo.App.Assistant
{
    /// <summary>Full list of assistant interactions. Each item carries its scope (Where), a name, a
    /// description and an example.</summary>
    public static class AssistantInteractions
    {
        /// <summary>
        /// The entries are grouped by scope: consecutive calls share their second argument. In
        /// order, the groups hold 3, 4, 1, 1, 4, 7, 5, 3, 3, 5 and 1 entries, which adds up to the
        /// 37 that All's summary states. A new entry placed next to others with the same scope
        /// keeps that grouping. If the count changes, the number in All's summary has to change
        /// with it. The array is static readonly, so the field always points at this one array,
        /// filled in during type initialization before All can be read.
        /// </summary>
        private static readonly AssistantInteraction[] s_items = new AssistantInteraction[]
        {
            A(StringTable.pj(), StringTable.qM(), StringTable.qm(), StringTable.qN(), StringTable.qn()),
            A(StringTable.pL(), StringTable.qM(), StringTable.qO(), StringTable.qo(), StringTable.qP()),
            A(StringTable.CachedString798(), StringTable.qM(), StringTable.qp(), StringTable.qQ(), StringTable.qq()),
            A(StringTable.pn(), StringTable.qR(), StringTable.pJ(), StringTable.qr(), StringTable.qS()),
            A(StringTable.po(), StringTable.qR(), StringTable.StringEntry458(), StringTable.qs(), StringTable.qT()),
            A(StringTable.pP(), StringTable.qR(), StringTable.pp(), StringTable.qt(), StringTable.qU()),
            A(StringTable.pR(), StringTable.qR(), StringTable.qu(), StringTable.qV(), StringTable.qv()),
            A(StringTable.QS(), StringTable.qW(), StringTable.Qs(), StringTable.qw(), StringTable.qX()),
            A(StringTable.pt(), StringTable.qx(), StringTable.qY(), StringTable.qy(), StringTable.qZ()),
            A(StringTable.Qk(), StringTable.qz(), StringTable.QL(), StringTable.RA(), StringTable.Ra()),
            A(StringTable.QM(), StringTable.qz(), StringTable.Qm(), StringTable.RB(), StringTable.Rb()),
            A(StringTable.QO(), StringTable.qz(), StringTable.Qo(), StringTable.RC(), StringTable.Rc()),
            A(StringTable.QQ(), StringTable.qz(), StringTable.Qq(), StringTable.RD(), StringTable.Rd()),
            A(StringTable.pZ(), StringTable.RE(), StringTable.Re(), StringTable.RF(), StringTable.Rf()),
            A(StringTable.pz(), StringTable.RE(), StringTable.RG(), StringTable.Rg(), StringTable.RH()),
            A(StringTable.Qc(), StringTable.RE(), StringTable.Rh(), StringTable.RI(), StringTable.Ri()),
            A(StringTable.CachedString991(), StringTable.RE(), StringTable.CachedString992(), StringTable.RJ(), StringTable.Rj()),
            A(StringTable.Qe(), StringTable.RE(), StringTable.QE(), StringTable.RK(), StringTable.Rk()),
            A(StringTable.Qa(), StringTable.RE(), StringTable.RL(), StringTable.Rl(), StringTable.RM()),
            A(StringTable.QU(), StringTable.RE(), StringTable.Qt(), StringTable.Rm(), StringTable.RN()),
            A(StringTable.Rn(), StringTable.RO(), StringTable.Ro(), StringTable.RP(), StringTable.Rp()),
            A(StringTable.RQ(), StringTable.RO(), StringTable.Rq(), StringTable.RR(), StringTable.Rr()),
            A(StringTable.RS(), StringTable.RO(), StringTable.StringEntry592(), StringTable.Rs(), StringTable.RT()),
            A(StringTable.Rt(), StringTable.RO(), StringTable.RU(), StringTable.Ru(), StringTable.RV()),
            A(StringTable.Rv(), StringTable.RO(), StringTable.RW(), StringTable.Rw(), StringTable.RX()),
            A(StringTable.nu(), StringTable.Rx(), StringTable.nU(), StringTable.RY(), StringTable.Ry()),
            A(StringTable.nw(), StringTable.Rx(), StringTable.nW(), StringTable.RZ(), StringTable.Rz()),
            A(StringTable.ny(), StringTable.Rx(), StringTable.nZ(), StringTable.rA(), StringTable.ra()),
            A(StringTable.pv(), StringTable.rB(), StringTable.rb(), StringTable.rC(), StringTable.rc()),
            A(StringTable.pw(), StringTable.rB(), StringTable.StringEntry414(), StringTable.rD(), StringTable.rd()),
            A(StringTable.pX(), StringTable.rB(), StringTable.px(), StringTable.rE(), StringTable.re()),
            A(StringTable.rF(), StringTable.StringEntry458(), StringTable.rf(), StringTable.rG(), StringTable.rg()),
            A(StringTable.Text61(), StringTable.StringEntry458(), StringTable.StringEntry592(), StringTable.rH(), StringTable.rh()),
            A(StringTable.rI(), StringTable.StringEntry458(), StringTable.ri(), StringTable.rJ(), StringTable.rj()),
            A(StringTable.Text201(), StringTable.StringEntry458(), StringTable.rK(), StringTable.rk(), StringTable.rL()),
            A(StringTable.rl(), StringTable.StringEntry458(), StringTable.rM(), StringTable.rm(), StringTable.rN()),
            A(StringTable.StringEntry469(), StringTable.rn(), StringTable.rO(), StringTable.ro(), StringTable.rP()),
        };

        /// <summary>The full list (37 items).</summary>
        public static IReadOnlyList<AssistantInteraction> All { get { return s_items; } }

        /// <summary>Shortcut to build an item.</summary>
        private static AssistantInteraction A(string id, string where, string name, string what, string example)
        {
            // Each call returns a new AssistantInteraction filled by an object initializer. All
            // five parameters are strings, so the compiler cannot catch two arguments swapped at a
            // call site. For example, exchanging the name and description arguments in one line of
            // s_items would still build, but that entry would show its description where its name
            // belongs. Keep the argument order in every call identical to this parameter list.
            return new AssistantInteraction { Id = id, Where = where, Name = name, What = what, Example = example };
        }
    }
}
