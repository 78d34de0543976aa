/*
 * Maps a locale, a payment store and, for one store, an integer type to a string. Each of the five
 * static methods g1 to g5 runs the same three-level switch: first on the store, then on the
 * locale, and for EPAYMENT_STORE_CULTURELAND also on Type. A matched combination returns whatever
 * Raptor.D yields for a constant string literal plus the fixed arguments true and Veloc.g. Every
 * unmatched combination returns null. The class keeps no fields and its methods need no call
 * order; the methods differ only in the literals they pass, so a caller picks the method for the
 * value it wants and the arguments pick the variant.
 */
using System;

/// <summary>
/// Each method holds its own copy of the store/locale/type tree, so adding a store, locale or type
/// means editing all five methods in the same way, or the lookups will disagree about which
/// combinations return null.
/// </summary>
public class SRAV
{
    /// <summary>
    /// Returns null instead of throwing for any combination it doesn't list, so every caller has to
    /// check for null. For example, g1(ELOCAL.Japan, EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE, 0)
    /// falls to the inner default and yields null, because only the two Korea locales are listed
    /// under that store.
    /// </summary>
    public static string g1(ELOCAL Locale, EPAYMENT_STORE StoreType, int Type)
    {
        // The store decides which locales are supported at all: the Google branch covers three
        // region pairs, while OneStore and CultureLand list only Korea_Test and Korea_ENP.
        switch (StoreType) {
        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
            // Type plays no part in this branch. g1(ELOCAL.Western_Test,
            // EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE, 7) returns the same as it would with Type 0,
            // because only the CultureLand branch reads Type.
            switch (Locale) {
            // Stacked case labels send the test locale and its paired locale to one call, so
            // changing this literal changes the result for both.
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
                // Every call in the class passes true and Veloc.g after the literal, so within one
                // method only the literal tells one result from another.
                return Raptor.D("T43MUs34sKXXPTZApJXRABbx7P/25sYj1MYIhzTISIilEI9kO5yIgjBEiRe1kZ9vetpHAi9r12HpTYIIarPEpVgJgUmPsSIIiF6qPCrhvMqEYPwtkp8PGiplu+IjWQSRFtsK8YDlhEn1EmPQSGgNY3lSIN9MbzMg/JpWV5GEplixxxXfOOqu1St4675FSqVmTBEHe1tdh62gz3BbmldtrrxqojyV42Kyg05hDXhosSFJDIrC4DT6etHWZx/yhFUCQ1CRtDy+Q6AL4UYN/lUG2bwpg+S4rEsin8eV7ePwjLIQXyMLDWukhaZXHkK0K9rPVq7rYBgWbWGaLa1fMXl3xnLrIdDY+3YGwEfEjgtRNlsL5f+6C29KEVF+tX4ybOZye6Sr55gWr81tb+8vNT7z0bRpRV007D9reBMPp8uQmn33Jre6z+nrpFskaA3RqnxQ+NlLGisFUEClss4oxBtYEGjIWTcUFccX83SrRktVHmR4UWUy9JPT4tNtKRuGSwEn9cqSSaiGD/cNZOq4XgxnhtrPEv/7wfkMcQowSeAywuF9jRwZDqLkcSIJxVp4+s1sJUT5WlSlZVd5PqoI0mIyU9cBS1Sm0fKmnfH4KxUfIVJT070pEs9BZMyLbogUQGHDPvbIx650Qnzp4CXl9D9DXn0WIfh4Bi34Sirl8s8fBmDBr1QG+FIAW79ZSXLvdBstzWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Japan_Test:
            case ELOCAL.Japan:
                return Raptor.D("T43MUs34sKXXPTZApJXRABbx7P/25sYj1MYIhzTISIilEI9kO5yIgjBEiRe1kZ9v3CWg9ivWMJuRczSe4A2yw7UWhpfDWmu6Acraj7TddW5S9XWfeO2zAcva5HK+P0bpUiokmDE02pN5eJ8HZWfwrV7JclkDySryLeaLV9ynu4bQXdPMGb3bqVjEg87mQzv+OADWX82ZmGkkdLxtrLnkCGWfVJubCg2HtflcXITEC6Ux7JaYTCJ0EgzYIgDYUVz1nixXTOB8HDSEb/aZ1R4M/5QTKruYH1tq+OewS+2KOo7QCttPKg5HBCVRbCj0m8FwaopEtzwSZ5J4fK7UVwe9D/b2dPiaqXdun7pIb5zdMP9W6NbQ2PYBb38C+osJb3FGg8q37ushskVuY8thB9ROCCi3qqE4lzfT/Mzt/DJz8zo6i5jvttDumsfTQ8C6JAZW4fLwlWO3y+tLijx7YffFKZa+g5VEPwsfQkp/PFza1HptQ1zswzHGU+DOVqy4OM0hdtOfJNBaFGkdB4SeKUEljc56us/1QC2CIGK6TcSMH9PhioNRWbBk7wnkKQfTnI7iaWEinuMm0M4CLFv9ZSQ+WXEZW3Ifd/VfiyfgbfyIM9OgWIXEV86NIj3Lev9y24U7oJioEs23n1beXnqxAt/8uumqzUExTLp6+m8NEmdqSxA8jWROAyP7wA+QzcYNDWX0zWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Western_Test:
            case ELOCAL.Western:
                return Raptor.D("T43MUs34sKXXPTZApJXRABbx7P/25sYj1MYIhzTISIilEI9kO5yIgjBEiRe1kZ9vab1tVNBj4cjaI2rGB28UdxQIGAqDSqOT/mbvIpv2CvVskfOj8e05F2imYzt5Kn5cgOQ3mLeagKN9FHHPXE2cxjUprr11hd5gnKzuLxXXUcKh+rcDiPmv7t4Jy11UzJQIDYhLuDVNxXD3tmZwPzO927XOhfEMPSaK2rb7NPU1WmSY7v4psJ2MWodoD89ObUF+UYfjMwTUGlaDpyna9sxNpgygY6Y9M+HLKflcUYvRqmoWxO5VxQBY5D19BpWADHl1AjkHMR9/94QALNJnn2S7zWmrb+pxzYq210lBi2V3GD/czc/TP2venxVRHysaQQjJkDH+7Ma9OZtZ9GrssBarHpjv4+XLKFfJUaQ7cm5limaD+QIQCbOne27Eu/seX7JOkoLlT/3YxTwN6CKOYh9QDtxUIxMoxQBW+aoNMNPBH/M+lG8ZqJm3R/pyiF+ss7ZwtFUeQppm4/AdehQeCG77E2gpdXfIR6ZE/QUEjO5g1LnVIqV0syfMhsbUmQa5qfXmwF8zpNb8aWdkdAvL+3QK5HZO8cZqEFxeCazqbOA34PrHDLQ6LaPAk9OD22xI4S74OWbD78999qzEJnZ1i903vamekCQ/bgykomC3n3DguPZHf7HX9TwVho+n47s8IvtHzWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
            // Any locale outside the Korea, Japan and Western pairs ends here with null for the
            // Google store.
            default:
                return null;
            }
            break;
        // Only Korea_Test and Korea_ENP are handled under this store, and Type is ignored, just as
        // in the Google branch.
        case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
            switch (Locale) {
            // Korea_Test and Korea_ENP are written as separate cases but pass identical literals,
            // so they currently give the same result; editing one without the other makes the two
            // locales diverge.
            case ELOCAL.Korea_Test:
                return Raptor.D("RLYV0nyeKvbmOl6N2IOmU/L783wTCqgC7sEtZfPjcd0=", true, Veloc.g);
            case ELOCAL.Korea_ENP:
                return Raptor.D("RLYV0nyeKvbmOl6N2IOmU/L783wTCqgC7sEtZfPjcd0=", true, Veloc.g);
            // Japan and Western locales reach this default and get null for this store, even
            // though the Google branch accepts them.
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
            switch (Locale) {
            case ELOCAL.Korea_Test:
                // Type is read only in this branch and must be 0, 1 or 2. Any other value,
                // negative or large, reaches the default below and yields null.
                switch (Type) {
                case 0:
                    return Raptor.D("0sDeUFoflhjwOzmydDVDM5UqIeuyiqIGVhNrMrJSFCzuwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("W9eyujousdMu1Sr+HwYwdojHSBmHlxvzXQubEGBrwrdw34QdpUu8c1A9J4KSwbX3zWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("s9hwIL/lQMLlZA5BazjEtroLr2wSCUWFtA2aX74IK4U/pYOv55O64c4jDL3ycGtizWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
                break;
            // Repeats the Korea_Test table literal for literal, so a change to any Type entry
            // there has to be copied here to keep both locales returning the same value.
            case ELOCAL.Korea_ENP:
                switch (Type) {
                case 0:
                    return Raptor.D("0sDeUFoflhjwOzmydDVDM5UqIeuyiqIGVhNrMrJSFCzuwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("W9eyujousdMu1Sr+HwYwdojHSBmHlxvzXQubEGBrwrdw34QdpUu8c1A9J4KSwbX3zWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("s9hwIL/lQMLlZA5BazjEtroLr2wSCUWFtA2aX74IK4U/pYOv55O64c4jDL3ycGtizWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
            break;
            // Only the two Korea locales are valid for CultureLand; g1(ELOCAL.Japan,
            // EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND, 0) ends here with null even though Type 0
            // is a valid entry.
            default:
                return null;
            }
            break;
        // Any store value other than the three handled ones ends with null, including an enum
        // value cast from an integer that has no named member.
        default:
            return null;
        }
    }

    /// <summary>
    /// Uses the same dispatch tree and null rules as g1 with different literals, so a combination
    /// that returns null from g1 also returns null from g2, and a valid combination in one is valid
    /// in the other.
    /// </summary>
    public static string g2(ELOCAL Locale, EPAYMENT_STORE StoreType, int Type)
    {
        // The store is checked before the locale, so an unknown store returns null without the
        // locale or Type ever being looked at.
        switch (StoreType) {
        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
            // For Google the six listed locales collapse to three calls, one per region pair, and
            // Type is never consulted.
            switch (Locale) {
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
                return Raptor.D("gMTIoh0+qDJJqMhgcM3sC0LN+eZ1MAXit3xJBrIbR932q9D9w6/uFXZuR64ULGDyDyOQCLAEcGNXMNqpCToDf25b+4zBdBekiwxjJKKC3EKyMg+I/ACMwUlhwh80eSC85W9a7qmoVemYHQWRG5t6M1eMY6DQB60OFE/a6+joxIv489cK6a90Ldy1r4I3Hk6PyWMl9WW+OnqkBMnKRGCy6r2eWKJkltEzpPytnh9mU7aK905+pc8ZUucMU2Nt3m605zIzFN/DMUDztC0WHOT9w44ZC7UWeHqpXzLG657J7RLZxkRUF2e/BtF4xmQNYWc9W+r6FtUzvvDHo5YJ/ffvhaHTJqRDDF0PM6UFZax312Q0IiUoV4hoIMhThNhzsYyb9TLnQRFkQgxgWfmGixzaECA2+DKxTS4Xcj4vsj1QVHLM9XTmurp1Jjfxjn2eQPinTlG9cUnmGBxBvLldwFyhIqXi8EGrLwUOjNSj0IIIdzpPPVOS1yVYkXRQwtxBN5j3I3/m0sg03xmN5jSIJJ8TCYyY4S3EwwpOaFe0RsvFDb+WMoo2R4xZ30Nhe7OHJw4s/CtS2YzMenLjeG2b6Kzfnr4KWx6N3hkJHO7LMsiSvoYl602YEUuyYHtgiTnYhXnA7AMina4DFkd34QiZrLO7DBHq7GIE79UhgOt2fFGWpmeWR9TLeDt7udh840HGaC45L6PRy07sDQ82sJcW6pLdGg==", true, Veloc.g);
            case ELOCAL.Japan_Test:
            case ELOCAL.Japan:
                return Raptor.D("gMTIoh0+qDJJqMhgcM3sC0LN+eZ1MAXit3xJBrIbR932q9D9w6/uFXZuR64ULGDyVkfLOpbCyFegx428K1r8h5AfPUUngIgtfOT6Xa3ywzxGmegt5WYOOh367otHRq1akXo4R62KPDkR8Do93J3XfU2IsOrgNc5bh6uFEdhqBzAqHiCpWnW4ygOapVJnU7wKqNnrSenCLnubGhksrGfRViDrrvHTLHFoJrlqG0vmq5Z6hs7+/bLTOAkcFdMouh13MndHpDSo2LpfNXUw5lNyYM2W1QKnTXPa/oIu3gNs99ylseagUmzILh8EFZurF2OmtnY/PyQqzBurjU1UXd159rkquagO85X04pBGCRTABs/2Z/cNY8z/i0K5bAask38F7oj527aMevQWdKi6ivpad78l2s1fGFNOQBaWMAP6hs8VCqMtg7kwudyZ0fEhduB4wvfBVO8kINqOrHUY7ixeBQbUFYW13E9vp+60S0CvXKNryTYe4As/L2XAeGqGMU7h5xxJ1GW1CNCboz5pGuCNfQW5GRJvFEIhgM5I7kja4Y/EqaRhRf0NlaLtAiTeze4ME9UXEhlK00snC1si3DGqdpzjHfFygmiVul8iozUlO/MyEfHRMeMXxypE3EkvQdatm9FI6eB9rQDOJhReLueKHa8KaLrvwLFdEU4PB4iMdGyIdWt4ESEF2MY9OpVIE4H2L6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Western_Test:
            case ELOCAL.Western:
                return Raptor.D("gMTIoh0+qDJJqMhgcM3sC0LN+eZ1MAXit3xJBrIbR932q9D9w6/uFXZuR64ULGDy7ZgHeJcz4uGzYjDloCNh1MaSAbA1EVq3WbOpmeRxJLjeUoMvOToTCzoZuWxIJcT2So+abrbr+dMBHrvDjUuu8Hcg2M6lCGNcR56IK0R/4/sp/e21lj2H4QuPkBV9H01Qg0tphI3IsjCx7zkXRTiZKed0BXxXyoAl8f+xQMYkYZbXn54PseYOk8+CHSpNFy9+3tQy7+Wd+p/2C60MBJHPTNT+2FQNrVt6pB7gZM5epwCe/Ldhh9p8kO4ioSKW5ls0eKtxYjq8lOnyatZl9DaKaj0EJYgb5gIj85qfPwM0FmW+2uTY9XDbO/p2IvBtGAzd1EKBJoWNM1pF7RzfkXKKsdstiV373DkHycj5qpfCjLkUotkcJEpb0KVkGJFaVMpSNy5Bxbsz+hknP69iulVlqscy0IYFCu+Gj+2M9p/QS+OGAxxjqtlKnn4ks+zvUWsja2i8sOYc9TpzZ/sDkKZXqv+Xqv5R6LW7Xaa3MGaIQkZX75yg2t9k/gWf02SFTr/1UnUQGA6sALGGG1VJRkkr1oXCcbNCJyM68gjngi9cVkD2XL3FodRDOY46GQzo0zcDK/qebh9qcq/Y3IXhR2omunhQrlaTybKwlHNd82n2SPf4WQCY8ehNOKD2Rr3Aw5fNL6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
            // Korea_Test and Korea_ENP again pass the same literal here; keep them in step if
            // either is changed.
            switch (Locale) {
            case ELOCAL.Korea_Test:
                return Raptor.D("MVZXENNYIFHbZ1nzclPvipMoWCBjU66h7sEtZfPjcd0=", true, Veloc.g);
            case ELOCAL.Korea_ENP:
                return Raptor.D("MVZXENNYIFHbZ1nzclPvipMoWCBjU66h7sEtZfPjcd0=", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
            switch (Locale) {
            case ELOCAL.Korea_Test:
                // Worked case: g2(ELOCAL.Korea_ENP, EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND, 2)
                // matches the CultureLand store, then the Korea_ENP locale, then Type 2, and
                // returns the third call of that locale's table, whose literal matches the
                // Korea_Test Type 2 entry here.
                switch (Type) {
                case 0:
                    return Raptor.D("s2+7i9pUNrZ1Ts80k9YiGGJznKAXKFJq2OCa/8dkaKruwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("wLYJmsiTgauJBDz7UoEStWDD+Gv/zXM+52O2visXdraxqOUg3guAfiXB9bPGj4l1L6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("h/PWSDpIyDE3P9LiHhGmJ8sF8S/Y4pMuGGa5HfSuBU6pwGOGnswppU3gRvYS3pq5L6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
                break;
            // Mirrors the Korea_Test table, so for Types 0 to 2 both locales hand the same literal
            // to Raptor.D.
            case ELOCAL.Korea_ENP:
                switch (Type) {
                case 0:
                    return Raptor.D("s2+7i9pUNrZ1Ts80k9YiGGJznKAXKFJq2OCa/8dkaKruwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("wLYJmsiTgauJBDz7UoEStWDD+Gv/zXM+52O2visXdraxqOUg3guAfiXB9bPGj4l1L6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("h/PWSDpIyDE3P9LiHhGmJ8sF8S/Y4pMuGGa5HfSuBU6pwGOGnswppU3gRvYS3pq5L6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
            break;
            // Locales other than the two Korea ones give null for CultureLand, whatever the Type.
            default:
                return null;
            }
            break;
        // Stores outside Google, OneStore and CultureLand give null from g2 as they do from every
        // other method in the class.
        default:
            return null;
        }
    }

    /// <summary>
    /// Applies the same tree as g1 and g2 with its own literals. The arguments are checked in the
    /// fixed order store, locale, Type, and the first argument that fails to match ends the lookup
    /// with null.
    /// </summary>
    public static string g3(ELOCAL Locale, EPAYMENT_STORE StoreType, int Type)
    {
        switch (StoreType) {
        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
            // Region pairs are matched by stacked labels, so the Japan_Test and Japan results come
            // from one call and cannot differ in this method.
            switch (Locale) {
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
                return Raptor.D("c3A+sN7CfsdtAb0uC2vq9w3r0Qhmxi+cEkH7NxUJuQ6FEkXVp4L1TVjSuOaE24WdO1IohWn/3Rwl8PAC7Xsf5BW5AkwHMEo1FyqaA05q9R2BXXJiYJWrYuz/jdFPKT9GIhmhz+cITMdagZStQL8Y93lIXNTmzKZlQv0zKOuA/tOQdySuT9Ryo4sDnkXE5XHryeqWohGylSx2JU0Znu+4s2m1h2LsaBB8FjbgjRsL15SZNc3PGjOeRJj0Ccxk1G+eQvkRVCOlQs+A2lLBEJ6n27v74AHmV/njBrQoWx0VePwuN8nLUrabMp7Qxc4tWQV3QCXlzAahcq+ics9sP6DJB9NrFMq6xi7Pi6NibRK6AqVtaYqpsUTSuUAzQWIvG3djUcrnQ6LrZphOqDfvPvkCgQ0JKuI36QMCaRrD9ytN3Rv99/XefD//ng7IbzgLGSKDh67yQATuvJUtYi9S7CF5IjQjiIqrl2xU7mixbnay4AYrDrpLNpgYfz9H/uqcxDJdf9xi5U4jX4nM8/tIa7fKEraYf/NjRsiynKvxIWcM8vx9u0MTxl4hMXJFDH4g9isJfoJz9QREwtB4nKm0hTl13Mn9NKBNtXnUUN2snhbzy10nhBfQOiqykmBLWKBjajE9+oIkcPkryiq68mut4pTKY3qfVKZlh+wxg9Mthq7wd+KH22jNKcyz6oWKu/uhnaCCE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Japan_Test:
            case ELOCAL.Japan:
                return Raptor.D("c3A+sN7CfsdtAb0uC2vq9w3r0Qhmxi+cEkH7NxUJuQ6FEkXVp4L1TVjSuOaE24WdxOAMLzKO9AsZHeb+DzJQNRcVNLRIHienJoya3EXUMAKcxcodkHNJZWpiCAI+xDEB2Stk4lcUn/8QdVrHJMVhxmNH8JAzHGNms8sCRIJGJ+j9V32PuZfhP5nYiA50Ixcp/ZQDFsDUgcYKbRlZeNaKKLblAuuCirrMP0KzvvhnvDM5Pn0+BcWJbtokMp6ijoFhFHJiIROVRoM5zPm6pSx7cOA1UV9gcV4EYnrsZ0TOkulFlI01mivHH7GCIM18PrSnj6gP1oiZvFO+dEumNvByFXgPh85t6QV921A6wGjoL8Uclcey7aSMfaHgMujgBXAQvq2vIX3sAIj7ODwlXDO3YRhxgsGjSwp1/GNeXDt+1D9HtWlBRMCPtzD63Gx7Jd+Lk02w/QjUn+RoX752zi9HRjONlV8d2OYQv/nVTRD34l2quRZvskNr1Vm8eopqNyqtdYVPZj3zhAKcxcj+nRklWZNjNzLfR4VwZ+sSWRgcdNPdvqUGFKeXPNq8mJ1NwqlsYA0jRDgt/pgVmiMHsYCvZnRLqkJSdGOOT7yoLnJ8R/UA/xPKA5/BbyJ0PdE+/1i7SyoPy/OkpUD40TBPZ8ZhDQ+4KBB2psnYJ9WLJdlWR32hpDLNC0Olg9fgQ1f0eTuWE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Western_Test:
            case ELOCAL.Western:
                return Raptor.D("c3A+sN7CfsdtAb0uC2vq9w3r0Qhmxi+cEkH7NxUJuQ6FEkXVp4L1TVjSuOaE24WdBY0kVxo4BX8/0Xzt0PX1aJXi+1TUruoeU+/ERoOKQFBo8N+gNBx3v1c+pEXijL1zijXmsdbKILuxi/fxqnw20NfYJzTyi5HKskFdbrikibxLoNK6Z+SkCriIU0YgBQTQyUz57j0j1u0rrVd3dNDW09SpnTkajjd0Askkvjopj2QvOqIaKYW3TXczsYPiz8aDMghvp6NEQTcijPY2mJbfIvERDleg7ebLYd6NTpgaPjITWNyj2lmZYOCruhDDKnivkWVG3G/gZ8XESUGrDwis4l2HSNGm7ADmoMzVM0oOu+t0BLYlSgZjReenuGVdEcqGtjwjt/5Nhilv90nWxlGorNyYOutuVkZFQCzfBzp57NaBdBlk7eYgoZ/wiGKVrhK7nJg0IOsagNfFewzovs4Avpg8MnF87uFfcq/uPWSTgOurgfYqqgN7Iu3ZJrWbqHYpqY1dwst/rskCd+1FXZW5qowWt6e1RStFaJM3r0atpr6X60+2RqNZXjaSGL6+7i1ktM2JFTSWBgSSmFiZvNbaEKhSbwUuiz07XimrhtqURsja1uSlnBC2RuS2QVQTTT2uwiPtCr31cbfjDeIhvjjB/Z7FMTDq6hWUgHgrGkI78Ml/6F9cmBh38bCDlFS0Wu4OE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
            // Only the Korea locales are listed for OneStore, each passing the same literal; Type
            // is ignored.
            switch (Locale) {
            case ELOCAL.Korea_Test:
                return Raptor.D("O0ICp5URCaf1ra0XR4IMJWkDT7MTcYbA7sEtZfPjcd0=", true, Veloc.g);
            case ELOCAL.Korea_ENP:
                return Raptor.D("O0ICp5URCaf1ra0XR4IMJWkDT7MTcYbA7sEtZfPjcd0=", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
            switch (Locale) {
            case ELOCAL.Korea_Test:
                // Only 0, 1 and 2 are mapped. A Type of 3 or -1 reaches the default and returns
                // null rather than the nearest entry.
                switch (Type) {
                case 0:
                    return Raptor.D("agKN9+XX2PPPK1Zsf4nuuncIjmn35YcDeW63rWvycE7uwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("zmiY3Lx7QEjo7R4Gh7AIloMbI0fblm0w82icGf7QybnQpGEOrO3LwzC9XbFRgM8YE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("3VVjnn/C/AErmk2jZCCl5H56PlKs4K75o7eq586Xd3PiY+y9YLSkLmz4Q7OQC6TuE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
                break;
            // A copy of the Korea_Test Type table for the Korea_ENP locale; the two tables have to
            // be edited together to keep matching results.
            case ELOCAL.Korea_ENP:
                switch (Type) {
                case 0:
                    return Raptor.D("agKN9+XX2PPPK1Zsf4nuuncIjmn35YcDeW63rWvycE7uwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("zmiY3Lx7QEjo7R4Gh7AIloMbI0fblm0w82icGf7QybnQpGEOrO3LwzC9XbFRgM8YE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("3VVjnn/C/AErmk2jZCCl5H56PlKs4K75o7eq586Xd3PiY+y9YLSkLmz4Q7OQC6TuE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
            break;
            default:
                return null;
            }
            break;
        // An unhandled store returns null here, matching the behaviour of the other four methods.
        default:
            return null;
        }
    }

    /// <summary>
    /// Same shape and null cases as the other lookups, with its own literals. Because the result
    /// depends only on the three arguments and constant data, repeated calls with equal arguments
    /// pass Raptor.D the same inputs each time.
    /// </summary>
    public static string g4(ELOCAL Locale, EPAYMENT_STORE StoreType, int Type)
    {
        // Three stores are handled; anything else falls to the final default and returns null.
        switch (StoreType) {
        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
            // Six Google locales map onto three calls; a locale added to ELOCAL later returns null
            // here until a case is written for it.
            switch (Locale) {
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
                return Raptor.D("1vfadPcNvhkEaqAXkZ6AdTwQiTV4U0j8RP1TrbNMMroOGuDpwKhXFKiRm1QfSXMLBd+H5ZXvLkZcrbr25JJFiMRCe8H2GIaMYfqPnQJSHqN3ErgdACTw95RUkHuOkjFJF3QfE9lvf51iNPpT1Np+HEhJuMdQc5FdD6ekHiw6N09yaQplBU2YnKnZPb/dIBvHWgVFCoyA3+v9wktY7uiQ3z9gqaP+lEUC0OfFs6R6gjBL5TGGzBSjU/Ph5aeBvq5ITC3w+z+1nJUKgsCmmyNdcy/cHJN1nebG+F6Ok93I62rtQvqjj5mUwE0nKl/ydbhNdtbgwar5F15O4t2Y1w45Dj1i1vCC53Nj/7FWK1xQmOGZ+ia3q742cmQTAyQ4/wIyerZPG56QYd+tkGXD7PF0QW+aWQNZ0eleWsC4mtw+zPtM8tEXNM8EyFhQ0J8goFm892Y/WsYsAf8ofAtq+PuHA/kmTGIGKsvk3PkAaJ/fGf+/kaSBZ2A2Nt75yJLPVPXsR3B574Nb2iiD5yTt6Cu/B/kxat7OfTwicfRRE+OakFtn4MuWABcu+c6wKRwxbLmWu5wYNUCgOsisdNt+sYcdd0ujPflMcpjk7srS31gdMDjOPWspGLNUHqsgzT8R0iNRYnTTq9M1wNBEo6cSqbOkIFYMbr/MLpn5yToZCZyX5x/EDKZGIveiNHiEuwyjNhgbte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Japan_Test:
            case ELOCAL.Japan:
                return Raptor.D("1vfadPcNvhkEaqAXkZ6AdTwQiTV4U0j8RP1TrbNMMroOGuDpwKhXFKiRm1QfSXMLGx/xJ6PlIFGRCLuV2chX2LdOKvZCkdHSDQxjginMO4tMY9M7YNCf+3Wq8wG+hZylw4z8dpWkQxdVbxXZOM5ayxexSYvFOv5ra2wmqbAjWxpyHoYnuPyxIang5vsOj5GGRfNl04OGkIK9e6cXdJ0AhPbXCa5rwkOedZz/JJGJifwYzDefT5u4SJYDE5dJ2dcwUgzcySDiykgUiJMY2Fqy6zMUYMbTblepxfJq89lD+WoGavG3oKezYNHtRrgH+OVb6DI8DJRccCNzv+kGFfLoshsXZu4V4Oc6UuzlzTixrw9ZBhZUJ2zAP6bcVUVdOvm683yqpTOK1qVSHwY0Equ/QaorPadQ5n8E/Y1ITZHNXr/Fp5qp9WjXoRl41UGrBBNvilYn2uHtgNN17xUO6NRHqYQue8cGYlV6WcgGB5wu1wCQglyHw2FhOPy5yWmRUhyMEy7PZG792sqV2WcZz+fCTQauGe3b1b7Gn9K/wMgwJqJLt06Up4523TgsBWCow8hZ1mJIoVgONE36AOo99mJEwiGx0SEg6f5Oukk90uPKpiQF8IwPRu6H24qF/LAA4uucx6RNf9Lxdc5B/5H4F8MKXyu/LCczndN9QI19Mcf0B4rFXtDGshj6vwy0vrHnr7JXte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Western_Test:
            case ELOCAL.Western:
                return Raptor.D("1vfadPcNvhkEaqAXkZ6AdTwQiTV4U0j8RP1TrbNMMroOGuDpwKhXFKiRm1QfSXMLz2KCNBtyGqJalHVKHLXwB5tqMGuMN5BV4kk2Nd9ia7X7tBNv+4ZOTSFamR7mRE7de3VjKN3F5hPhdeelhd1il+/HjBdKD87VcU3rb5ng74fhhUQsjJ26K5YW1Rv3MSanQpRDPjUVxcSK0bLa2c/2uNWywyD8K9noNPDjiFSnB2B3DnVWu7V13UEJvrVyJEBBBok815e+7wUSbIiVNKkRhWJ7glel/13za+uuu+RFBNjL7iPa2E4/4ECYIrM9H6ZIgeRpXrjPWpR7j9JqIG33wjmgTmJkSCIkrD5p14cisLyMQ3V3U1+89doL/rXj7LYXEEhFURdUXpSBfydASQfGFM7XoSlYysh9i65q2v1Wpuv6dNnqTXEAfaZqt4y9nVhGIjLb/pvNJ0NPPNTjnSCMcPs8BBe6jA1Vu0XEloQ2e/YT3qv9ii0ASQzG8WZMvkgQzjxfxsDD0aXSa7ePgX8QE5sojf6Tcg7j2p02N0bbwCFNaN8x/h+GsgW38l0TGR2l0x48zoORA04p1Or/tOCrcFtuHneBqpI1nBH8OatS5wzsCg/lNe6ELe6Sigzzt0K/Pfa7+Kq+z9UH85dPm8bIGGydLEmHubuGFqI3Xxyg9pjM4/ntoDAqHaRBjUlAZ5r0te8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
            // Both Korea locales share one literal under OneStore, and Type is not read.
            switch (Locale) {
            case ELOCAL.Korea_Test:
                return Raptor.D("kmtlMRYUf4+VukIjudRxueRw1IVaPO0/7sEtZfPjcd0=", true, Veloc.g);
            case ELOCAL.Korea_ENP:
                return Raptor.D("kmtlMRYUf4+VukIjudRxueRw1IVaPO0/7sEtZfPjcd0=", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
            switch (Locale) {
            case ELOCAL.Korea_Test:
                // Worked case: g4(ELOCAL.Korea_Test, EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND, 1)
                // matches CultureLand, then Korea_Test, then Type 1, and returns the second entry;
                // Type 4 in the same call would return null.
                switch (Type) {
                case 0:
                    return Raptor.D("z6Q2vbIm7/WgX8sZiDXsCo6536+75q8gKSQWb1gvJ/fuwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("vI127kBwxPIGLCClbI4gUreyfN19wC2YMkVrXC1ZVpv0e3MKcEw3prv8sNUJqP/yte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("CrR8BFSgpP48ZIh3kFjzJWrnePWxIyWTsl86eSV6TqYdcQQX/Tg/4B8SIJKXhNvKte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
                break;
            case ELOCAL.Korea_ENP:
                // Identical to the Korea_Test table, so for CultureLand the choice between these
                // two locales never changes the result of g4.
                switch (Type) {
                case 0:
                    return Raptor.D("z6Q2vbIm7/WgX8sZiDXsCo6536+75q8gKSQWb1gvJ/fuwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("vI127kBwxPIGLCClbI4gUreyfN19wC2YMkVrXC1ZVpv0e3MKcEw3prv8sNUJqP/yte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("CrR8BFSgpP48ZIh3kFjzJWrnePWxIyWTsl86eSV6TqYdcQQX/Tg/4B8SIJKXhNvKte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
            break;
            // Japan and Western locales are not mapped for CultureLand and return null.
            default:
                return null;
            }
            break;
        default:
            return null;
        }
    }

    /// <summary>
    /// Follows the same three-level lookup as the other four methods with its own literals. A
    /// caller switching from one of those methods to g5 keeps the same set of valid and
    /// null-returning argument combinations.
    /// </summary>
    public static string g5(ELOCAL Locale, EPAYMENT_STORE StoreType, int Type)
    {
        // The outer switch on the store comes first, so an unsupported store short-circuits to
        // null regardless of the locale and Type passed.
        switch (StoreType) {
        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
            // Test and non-test locales of each region share one call, and the Type argument is
            // ignored for Google.
            switch (Locale) {
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
                return Raptor.D("ER0LNtI6uI/WTbQfQDeEov5K2rBAUurBn1uJVnkbJqsoxvoV9R7MEbjCFoSpuAMcKeO63X6GVlOnuNoDjxNERvU1i/FP81OIcrNINH6IJcdSDkVUSvG/h0jZHAUQkNr3T5KY25AvfPtXAgyDLzvv8uLnLR0842XIeek6UYFe/06PSkD8RbJkAztavSQx28Wr/TAn1BOMwa7MuGYdvDRYSVtsjvtgdI6JVm3V+XXh9uD6YpuWwgZ825Fv67tBOV18XRKrqTKqB4ArCr5QPyDdQ1uavorDDN2v8d5UfAVSHRzV0qcy9dnyREO47rnZmzJmKaSsePvSqN48vP1noj5dyaEjCPyab6g44UJMtUX6CJAiOQD5JejZDOqpcYpaXkpU0iPIchswp2P/hA8dhwIaiG09gCWADHh4zqgojrVpOd0pEfZNKcfOo+4b674NZt5WBggaL9WBQchrhXcjP2gKPeK8YQAlw0ZHfGn7Nakvhqp/hNAjuozgLSTzpJt6jFEpKx18XTGS2ZCOR4mrDt3UL+p1Gw1V2s0CF5eHNhGC3205r40uEMprLqVycQrhEicz8jHLfJTq6TlBJdLhDTqGblVRiGn2Qdwq5cIKWgT9MDHoqC7/lf06tqNPUjIddgetel9/fr8WYurwaqKxF4bREUIU4tnZ5raCv4yrk6EQj1h4Y02QWuwxz32sbD1a7vBYnw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Japan_Test:
            case ELOCAL.Japan:
                return Raptor.D("ER0LNtI6uI/WTbQfQDeEov5K2rBAUurBn1uJVnkbJqsoxvoV9R7MEbjCFoSpuAMcAJEw0sDyYBHazWiPWFiGxAXng7/s+uPLAgww6xWHwW6KdCzWiWKkq+tldsLa3OqItK/CTc8ItPWlWiSqZmoMw885oWWQa2CQFcKz81QIp2FTaAe5pNCmoFuK+bv4zaQpYe/qs2Tv1i+MLttDrUfmbl43SeSwAtV6EJdbI0mCZiH2tG5dyJj7/wtLJPflFqXtQwpGv/0SRGW9WBdU/oI7YE/WRD5debwc4NZI5tf2sF/eEEL1ljc8yPUYPs5Unq/WWB8d/ANZ74lW24CA7cyhomR1SGZHyHXPgz3mohSiWRpT7P+xXeMV8x8WAOfi7g6yiAgFw9wJF87Nsj7jVJ0nHxui8wEgMrlT/cVR5asactbIoa5FMUZxdlEyNENh2nRjmJzFnLri+WWPA34Ofvy+hpY/zaA+nNy0v6GTozTx9WAbcuTRdoGqmqmYgGmSgktOFYctmk0V+8ifz2oiueJxjnyUgESLXHBnUr0UkUsyeqNsniWjwOYsNjw/fffFcUVnsZwON9iCBPnVTpeFK2ZDGLZ3c2+w7zQMt1Ug338+GGWVI5eZSESijTRTQTQcrRRBSmoNlbXQGLpPcAbNies9GDpaLw9reNK0OTddnyuXwZLZKx0XbJ4M1GawAvjknoXcnw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
            case ELOCAL.Western_Test:
            case ELOCAL.Western:
                return Raptor.D("ER0LNtI6uI/WTbQfQDeEov5K2rBAUurBn1uJVnkbJqsoxvoV9R7MEbjCFoSpuAMcgFLj8oiYOOJbVy4HO+Hnyz1qtH+5w/0Ydbp3Nk5XCbA5PIweLPdYXrK0Y8rcvKbrlH8Osn13SOA2ecMkFO4XtxnsPeTCUs3a/e2f8q9c6g3eaVJmMcl501jkjjGNSbSZ5zf0LZtUAMgN6a5ulJUV5xc72uVKtaz5s+T4qqx1gZccH2+6LzwLxZHtulvulShfdtRqeSEiu3H6GMvLp+RyJLNXoGThdgsPmujwHbTyJtX5ZWTeG5KJFtS1gRKwnL0yOJkbmTknFaRFBmPt7kbGOQOnTxNdKaYMT4o32zHdVk7muB5bprjqjJVVpksjENUm1f0ZFsD1dg9UuqEc7ZNZ2fl+ms2Qx/vfKZfGyhJ1yYvR/BehtcCYejdmiQvMnLJ7GGdDmJZDHKjS+1R6s+MjT3wTDBbKnGHfKD6ujW/1h9iAbLAPhkuajQMs5VAMU3mvkfJtke4LlbUYQRkO6jKDo3ZoNxjYk3JtPCMiwKLsRT2RZMWmEf1AN110mc9mfd9kaGXNxu3oIh1snWO1J3hb+naGkDICXFj3iVKOmArz9b9CKRhtp1X/6u+84KJaZob18Zsa75fhR8hcnZuWlHVZz+N8jib6lSHe46lcgvZpaPxyHe0EH1CIrH5SNP9XuMxinw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
            // OneStore is served only for Korea_Test and Korea_ENP, with equal literals, so both
            // locales get the same value.
            switch (Locale) {
            case ELOCAL.Korea_Test:
                return Raptor.D("Q9nRPgN10651t/V9A+wZmFobwvpOU+rd7sEtZfPjcd0=", true, Veloc.g);
            case ELOCAL.Korea_ENP:
                return Raptor.D("Q9nRPgN10651t/V9A+wZmFobwvpOU+rd7sEtZfPjcd0=", true, Veloc.g);
            default:
                return null;
            }
            break;
        case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:
            switch (Locale) {
            case ELOCAL.Korea_Test:
                // Type selects one of three entries for CultureLand; values outside 0 to 2 return
                // null from the default.
                switch (Type) {
                case 0:
                    return Raptor.D("rC9eIPmS8cJl6tlu/JZJf231twN+ERjSW4nrpro/DI3uwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("OZpkCSI9NUv6C2mbW8dHYbwpME1w5Sx0i4YWxINIia950apr0b0+cImQ/nwxekt7nw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("aDeNjHRARZ360LMh0gfmTuIabog+cVq1ZI0AtjEdg3yMPu5QD+ouRlEsRJmZk5otnw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
                break;
            case ELOCAL.Korea_ENP:
                // Repeats the Korea_Test entries literal for literal; a change to one locale's
                // table must be made to the other to keep them equal.
                switch (Type) {
                case 0:
                    return Raptor.D("rC9eIPmS8cJl6tlu/JZJf231twN+ERjSW4nrpro/DI3uwS1l8+Nx3Q==", true, Veloc.g);
                case 1:
                    return Raptor.D("OZpkCSI9NUv6C2mbW8dHYbwpME1w5Sx0i4YWxINIia950apr0b0+cImQ/nwxekt7nw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
                case 2:
                    return Raptor.D("aDeNjHRARZ360LMh0gfmTuIabog+cVq1ZI0AtjEdg3yMPu5QD+ouRlEsRJmZk5otnw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
                default:
                    return null;
                }
            break;
            // Locales without a Korea case under CultureLand end here with null.
            default:
                return null;
            }
            break;
        // Stores outside the three handled values return null, which callers must treat as "no
        // value for this combination".
        default:
            return null;
        }
    }
}
