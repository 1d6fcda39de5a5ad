/*
 * Matches a list of arguments against several schemas, each an array of types. A schema is met
 * when it has as many types as there are arguments and each argument is an instance of the type at
 * its position. The first schema met wins, so the order of the schemas matters.
 */
using System;
using System.Collections;

namespace torneTec.EIF.Tools.Application
{
    public static class ArgumentParser
    {
        // returns the index of the first schema that the arguments meet, or -1 when none does
        public static int CheckArgumentSchema(IList args, Type[][] schemas)
        {
            for (int schemaIndex = 0; schemaIndex < schemas.Length; schemaIndex++)
            {
                Type[] schema = schemas[schemaIndex];
                bool meets = args.Count == schema.Length;

                for (int i = 0; meets && i < schema.Length; i++)
                {
                    // IsInstanceOfType gives false for null, so a null argument never meets a
                    // schema; an empty schema is met only by an empty list.
                    meets = schema[i].IsInstanceOfType(args[i]);
                }

                if (meets)
                {
                    return schemaIndex;
                }
            }

            return -1;
        }
    }
}
