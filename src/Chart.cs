/*
 * Renders an array of Generation objects as an HTML table string: a caption with the run length, a
 * header row numbering each finished generation, and a body with one row of average and one of
 * maximum fitness. The static entry point makes a fresh Chart per export, and chart() must run
 * first because header() and the row builders read the gens field it fills. Each piece is built
 * through tag() and appended to html in table order.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Chart
{
    /// <summary>
    /// Markup built up by chart(); it is reset to "&lt;table&gt;" at the start of each call.
    /// </summary>
    string html;

    Generation[] gens;

    public static string exportChart(UnityScript.Lang.Array gens)
    {
        Chart chart = new Chart();
        return chart.chart(gens);
    }

    public virtual string chart(UnityScript.Lang.Array g)
    {
        if (g == null)
        {
            return "nothing to chart.";
        }

        // Converted once so the row builders can index typed Generation objects.
        this.gens = (Generation[])g.ToBuiltin(typeof(Generation));
        this.html = "<table>";
        // The caption counts every generation, finished or not, so it can exceed the number of
        // columns.
        this.html = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.html, this.tag("caption", Boo.Lang.Runtime.RuntimeServices.op_Addition("run length:", this.gens.get_length())));
        this.html = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.html, this.header());
        this.html = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.html, this.tbody());
        this.html = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.html, "</table>");
        return this.html;
    }

    /// <summary>
    /// Wraps content in an open and close tag, writing each attribute as a leading space plus
    /// key=value with no quotes; for example tag("th", 3, {scope: col}) gives "&lt;th
    /// scope=col&gt;3&lt;/th&gt;". Attribute order follows Hashtable key order.
    /// </summary>
    public virtual string tag(string tag, object content, Hashtable attrs)
    {
        var str = string.Empty;
        if (attrs != null)
        {
            var enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(attrs.Keys);
            while (enumerator.MoveNext())
            {
                object key = enumerator.Current;
                object pair = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", str, Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", " ", key), "="), attrs[key]));
                if (!(pair is string)) pair = Boo.Lang.Runtime.RuntimeServices.Coerce(pair, typeof(string));
                str = (string)pair;
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, key);
            }
        }
        // Built with dynamic addition because content may be a number or any other object; the
        // result is coerced back to string.
        var result = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("<", tag), str), ">"), content), "</"), tag), ">");
        if (!(result is string)) result = Boo.Lang.Runtime.RuntimeServices.Coerce(result, typeof(string));
        return (string)result;
    }

    public virtual string tag(string tag, object content)
    {
        return this.tag(tag, content, null);
    }

    public virtual string header()
    {
        // An empty leading cell sits above the "avg"/"max" row labels so the column headers line
        // up.
        var str = this.tag("td", string.Empty);
        for (int i = 0; i < this.gens.get_length(); i++)
        {
            // Unfinished generations get no column, and the label is the array index, so numbers
            // can skip, e.g. 0, 2 if generation 1 is unfinished.
            if (this.gens[i].finished) str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, this.tag("th", i, new Hash { {
                            "scope",
                            "col"
                        } }));
        }
        return this.tag("thead", this.tag("tr", str));
    }

    public virtual string tbody()
    {
        return this.tag("tbody", Boo.Lang.Runtime.RuntimeServices.op_Addition(this.avgFitnessRow(), this.maxFitnessRow()));
    }

    public virtual string avgFitnessRow()
    {
        var row = this.tag("th", "avg", new Hash{ {
                        "scope",
                        "row"
                    } });
        for (int i = 0; i < this.gens.get_length(); i++)
        {
            var generation = this.gens[i];
            // Uses the same finished test as header(), keeping each cell under its column.
            if (generation.finished) row = Boo.Lang.Runtime.RuntimeServices.op_Addition(row, this.tag("td", generation.avgFitness));
        }
        return this.tag("tr", row);
    }

    public virtual string maxFitnessRow()
    {
        string row = this.tag("th", "max", new Hash {
                {
                    "scope",
                    "row"
                }
            });
        for (int i = 0; i < this.gens.get_length(); i++)
        {
            Generation generation = this.gens[i];
            // Same filter as the average row, so both body rows have equal length.
            if (generation.finished) row = Boo.Lang.Runtime.RuntimeServices.op_Addition(row, this.tag("td", generation.maxFitness));
        }
        return this.tag("tr", row);
    }
}
