/*
 * Converts between the database entities DbItem and DbAction and the LocalItem and UserAction
 * types, one at a time or as lazy sequences. Reading wraps a DbItem in DbLocalItem, and writing
 * goes through DbItem.FromLocalItem and DbAction.FromUserAction/ToUserAction. An OrderBy overload
 * sorts an IQueryable by a property named at run time, building the same expression tree a typed
 * lambda would so the provider can still translate it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Emby.ApiClient.Model;
using Emby.Client.Db.Entities;
using Emby.Client.Sync.Model.Types;

namespace Emby.Client.Db.Common
{
static class Extensions
{
    public static IEnumerable<LocalItem> AsLocalItems(this IQueryable<DbItem> dbItems)
    {
        // AsEnumerable moves the rest of the pipeline into memory, so the DbLocalItem constructor
        // runs per row on the client and is never sent to the provider; the query runs again on
        // each enumeration.
        return dbItems.AsEnumerable()
            .Select(AsLocalItem);
    }

    public static IEnumerable<LocalItem> AsLocalItems(this IEnumerable<DbItem> dbItems)
    {
        return dbItems
            .Select(AsLocalItem);
    }

    public static LocalItem AsLocalItem(this DbItem dbItem)
    {
        return new Dto.DbLocalItem(dbItem);
    }

    public static IEnumerable<DbItem> AsDbItems(this IEnumerable<LocalItem> localItems)
    {
        return localItems
            .Select(AsDbItem);
    }

    public static DbItem AsDbItem(this LocalItem localItem)
    {
        // FromLocalItem reads many fields of localItem.Item, so Item must not be null; for a
        // DbLocalItem that first read parses the stored blob.
        return DbItem.FromLocalItem(localItem);
    }



    public static IEnumerable<UserAction> AsUserActions(this IQueryable<DbAction> dbActions)
    {
        return dbActions.AsEnumerable()
            .Select(AsUserAction);
    }

    public static IEnumerable<UserAction> AsUserActions(this IEnumerable<DbAction> dbActions)
    {
        return dbActions
            .Select(AsUserAction);
    }

    public static UserAction AsUserAction(this DbAction dbAction)
    {
        return dbAction.ToUserAction();
    }

    public static IEnumerable<DbAction> AsDbActions(this IEnumerable<UserAction> userActions)
    {
        return userActions
            .Select(AsDbAction);
    }

    public static DbAction AsDbAction(this UserAction userAction)
    {
        return DbAction.FromUserAction(userAction);
    }

    /// <summary>
    ///     Extension for ordering IQueryable by property name.
    /// </summary>
    /// <typeparam name="T">Type that has the specified property name</typeparam>
    /// <param name="source">IQueryable of the specified type</param>
    /// <param name="propertyName">Name of the DbItem or LocalItem property to sort by</param>
    /// <param name="descending">Sort order (default is ascending, or false)</param>
    /// <exception cref="System.ApplicationException">Thrown if the specified property is not defined on DbItem or LocalItem</exception>
    /// <returns>IQueryable.OrderBy(propertyName)</returns>
    public static IQueryable<T> OrderBy<T>(this IQueryable<T> source, string propertyName, bool descending = false)
    {
        // The lookup ignores case, so "sortname" finds SortName, and only public instance
        // properties match.
        var property = typeof(T).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        var propertyType = property?.PropertyType;

        if (propertyType == null)
        {
            throw new ApplicationException("The sort property '" + propertyName + "' on DbItem/LocalItem is not available.");
        }

        var item = Expression.Parameter(typeof(T), "item");
        var lambda = Expression.Lambda(Expression.MakeMemberAccess(item, property), item);
        var orderByMethod = descending ? "OrderByDescending" : "OrderBy";

        // Takes the two-parameter (source, key selector) overload and skips the comparer one; for
        // example T = DbItem with "SortName" yields OrderBy<DbItem, string>.
        var orderByMethodInfo = typeof(Queryable)
            .GetMethods()
            .First(method =>
                method.Name == orderByMethod &&
                method.GetParameters().Length == 2)
            .MakeGenericMethod(typeof(T), propertyType);


        // Building on source.Expression keeps earlier filters, and a second call makes its key the
        // primary sort rather than a tie-breaker.
        var queryCall = Expression.Call(null, orderByMethodInfo, source.Expression, Expression.Quote(lambda));
        return source.Provider.CreateQuery<T>(queryCall);
    }
}
}
